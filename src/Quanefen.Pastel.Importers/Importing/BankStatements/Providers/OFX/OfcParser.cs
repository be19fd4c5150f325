/*
 * Parses files that start with <OFC> using the SGML tag scanner, setting the transaction-list tag
 * name to STMTRS.
 */
using Quanefen.Pastel.Common.Importing;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Enum;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.OFX
{
    internal sealed class OfcParser : SgmlParser
    {
        public OfcParser()
        {
            BANK_TRANSACTION_LIST = "STMTRS";
        }
    }
}
