/*
 * Settings a parser reads a statement with: named fields, date formats (yyyy/MM/dd by default),
 * header and footer offsets, delimiter and text qualifier (comma and double quote by default), and
 * a salted-hash check.
 */
namespace Quanefen.Pastel.Common.Importing.BankStatements
{
    public class BankStatementParameters
    {
        public enum SaltLocation { Start, End }

        public BankStatementFields Fields { get; } = new BankStatementFields();

        public string DateFormat { get; set; }

        public string[] DateFormats { get; set; } = { "yyyy/MM/dd" };

        public bool HasColumnHeaders { get; set; }

        public int HeaderOffset { get; set; }

        public int FooterOffset { get; set; }

        public char Delimiter { get; set; } = ',';

        public char TextQualifier { get; set; } = '"';

        public bool UsesHash { get; set; }

        public HashSettings HashSettings { get; } = new HashSettings();
    }

    public class HashSettings
    {
        public string Salt { get; set; }
    }
}
