/*
 * Holds one named fixed-width text layout for the plain text importer, starting from a fresh set
 * of field positions, lengths and offsets.
 */
using System;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.ASCII
{
    class AsciiImportFormat : BankStatementFormat
    {
        public BankStatementParameters Parameters { get; set; }

        public AsciiImportFormat(IBankStatementImportProvider provider, Guid formatID) : base(provider) {
            FormatId = formatID;
            Parameters = new BankStatementParameters();
        }
    }
}
