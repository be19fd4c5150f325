/*
 * A BankStatementFormat that carries a caller-given format ID and its own BankStatementParameters,
 * which start at defaults and are filled by CsvImporter to describe the Netcash columns.
 */
using System;
using System.Xml.Serialization;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    class CsvImportFormat : BankStatementFormat
    {
        public CsvImportFormat(IBankStatementImportProvider provider, Guid formatID)
            : base(provider)
        {
            FormatId = formatID;
            Parameters = new BankStatementParameters();
        }

        public BankStatementParameters Parameters
        {
            get; set;
        }
    }
}
