namespace Quanefen.Pastel.Common.Importing.BankStatements.Enum
{
    /// <summary>
    /// The OFX account types (ACCTTYPE).
    /// </summary>
    public enum BankAccountType
    {
        /// <summary>
        /// Names must match the ACCTTYPE text, because the SGML parser upper-cases that text and
        /// parses it by name.
        /// </summary>
        CHECKING,
        SAVINGS,
        MONEYMRKT,
        CREDITLINE,
        CD
    }
}
