/*
 * Describes where each named field sits in a statement line and how its text is padded.
 * BankStatementFields keeps one such description per fixed name, and Reset replaces all of them
 * with fresh, unset ones.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quanefen.Pastel.Common.Importing.BankStatements
{
    public enum PaddingMode { None, Left, Right }

    public class BankStatementField
    {
        /// <summary>
        /// A multi-column field can use up to five column slots; both Positions and Lengths are
        /// sized by this.
        /// </summary>
        private const int MaxColumns = 5;

        // -1: not set
        public int Position { get; set; } = -1;

        public int Length { get; set; }

        public bool MultiColumn { get; set; }

        /// <summary>
        /// Every slot starts at -1, the same unset marker that Position uses.
        /// </summary>
        public int[] Positions { get; } = Enumerable.Repeat(-1, MaxColumns).ToArray();

        public int[] Lengths { get; } = new int[MaxColumns];

        public string MultiColumnSeparator { get; set; } = " ";

        public PaddingMode Padding { get; set; }

        public int PadLength { get; set; }

        public char PaddingChar { get; set; } = ' ';
    }

    /// <summary>
    /// The fields of a statement line, by name; a name no importer uses has none.
    /// </summary>
    public class BankStatementFields
    {
        /// <summary>
        /// Only these twelve names get a field; the indexer returns null for any other name, such
        /// as "Amount".
        /// </summary>
        private static readonly string[] names = { "Date", "Description", "Debit", "Credit", "Category", "Code", "Symbol", "301", "302", "303", "Type", "Account" };

        private readonly Dictionary<string, BankStatementField> fields = new Dictionary<string, BankStatementField>();

        public BankStatementFields()
        {
            Reset();
        }

        public BankStatementField this[string name]
        {
            get
            {
                BankStatementField field;
                return fields.TryGetValue(name, out field) ? field : null;
            }
        }

        /// <summary>
        /// Reset puts in new objects rather than clearing the old ones, so a field taken before
        /// Reset no longer belongs to the set.
        /// </summary>
        public void Reset()
        {
            foreach (var name in names)
                fields[name] = new BankStatementField();
        }
    }
}
