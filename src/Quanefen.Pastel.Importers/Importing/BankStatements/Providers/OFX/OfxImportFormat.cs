/*
 * Describes one selectable bank format for the OFX importer. It holds parameters and two parsers,
 * one for XML files (version 200 and up) and one for SGML files, and LoadOfxFile picks between
 * them. Both default to the generic parsers, and a bank format can replace either one.
 */
using Quanefen.Pastel.Common.Importing;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Enum;
using System;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.OFX
{
    internal class OfxImportFormat : BankStatementFormat
    {
        public OfxImportFormat(IBankStatementImportProvider provider, Guid formatID)
            : base(provider)
        {
            FormatId = formatID;
            Parameters = new BankStatementParameters();
            OfxParser = new OfxParser();
            SgmlParser = new SgmlParser();
        }

        public BankStatementParameters Parameters { get; set; }

        public OfxParserBase OfxParser { get; set; }

        public OfxParserBase SgmlParser { get; set; }
    }
}
