using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Quanefen.Pastel.Common.Exceptions;
using Quanefen.Pastel.Common.Logging;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.ASCII
{
    /// <summary>
    /// MEF export, so the importer is discovered through composition. This needs the parameterless
    /// constructor.
    /// </summary>
    [Export(typeof(IBankStatementImportProvider))]
    public sealed class AsciiImporter : BankStatementImportProviderBase
    {
        private const string title = "Text Importer";
        private const string description = "Bank Statement Plain Text Importer";
        private const string providerId = "0006f5da-ee42-4e50-9308-679404d74d6c";
        private const string supportedFileTypes = "TXT"; 

        public override string Title { get { return title; } }
        public override string Description { get { return description; } }
        public override Guid ProviderId { get { return new Guid(providerId); } }
        public override List<string> SupportedFileTypeExtensions
        {
            // The constant is split on commas so it can list several extensions. It currently
            // yields one.
            get { return supportedFileTypes.Split(',').ToList(); }
        }

        private const string InvalidFormatMessage = "File format is invalid";

        private ILogger logger;

        public AsciiImporter()
        {
            logger = Logger.Create();

            // The stock formats are added here, so Formats never falls back to a plain default and
            // DefaultFormat is Nedinform.
            populateStockFormats();
        }

        /// <summary>
        /// Adds to the collection of pre-defined formats of this importer. Helps users import different file formats by choosing
        /// pre-defined settings from a dropdown list, without having to define the specifics of each format (from scratch), every time.
        /// </summary>
        private void populateStockFormats()
        {
            var nedinform = new AsciiImportFormat(this, new Guid("5eb3f84b-fbaa-4cd3-89cf-a557a775b778")) { Title = "Nedinform" };
            // The property builds a new list on every call, so this format does not share its list
            // with the provider.
            nedinform.SupportedFileTypeExtensions = SupportedFileTypeExtensions;
            nedinform.SupportedCountryCodes.Add("ZA");
            var p = nedinform.Parameters;
            //Position and length are for a single transaction, multiple transactions in the file are handled internally.
            p.DateFormat = "yyyyMMdd";
            // Zero-based character offsets within each line: date at 16-23, description at 24-53,
            // amount at 54-68.
            p.Fields["Date"].Position = 16;
            p.Fields["Description"].Position = 24;
            p.Fields["Debit"].Position = 54;
            p.Fields["Date"].Length = 8;
            p.Fields["Description"].Length = 30;
            p.Fields["Debit"].Length = 15;
            p.HasColumnHeaders = true;

            formats.Add(nedinform);

            var stdCats = new AsciiImportFormat(this, new Guid("7334FE9B-1300-4BFF-AF17-14F69DD3CE25")) { Title = "Standard Bank - Cats" };
            stdCats.SupportedFileTypeExtensions = new List<string> { supportedFileTypes};
            stdCats.SupportedCountryCodes.Add("ZA");
            // Matching rows are still parsed, so their date and amount must be valid, but they are
            // not added to the statement.
            stdCats.IgnoredCategories.AddRange(new[] {"OPEN","CLOSE", "BRANCH", "ACC-NO"} );
            p = stdCats.Parameters;
            // Clears every field so that only the positions set below apply.
            p.Fields.Reset();
            //Position and length are for a single transaction, multiple transactions in the file are handled internally.
            p.Fields["Category"].Position = 18;
            p.Fields["Category"].Length = 6;
            p.Fields["Date"].Position = 8;
            p.Fields["Date"].Length = 8;
            p.Fields["Debit"].Position = 26;
            p.Fields["Debit"].Length = 17;
            // Description joins two ranges, 45-74 and 78-115. A line too short for a range adds
            // nothing for that range.
            p.Fields["Description"].MultiColumn = true;
            p.Fields["Description"].Positions[0] = 45;
            p.Fields["Description"].Lengths[0] = 30;
            p.Fields["Description"].Positions[1] = 78;
            p.Fields["Description"].Lengths[1] = 38;
            p.HasColumnHeaders = false;
            // The first two lines are skipped; no lines are skipped at the end.
            p.HeaderOffset = 2;
            p.FooterOffset = 0;
            p.DateFormat = "yyyyMMdd";

            formats.Add(stdCats);
        }
        
        public BankStatement GetBankStatement(string fullFileName, params string[] dateFormats)
        {
            // This sets DateFormats on the shared default format, so the value stays for later
            // imports that use it.
            DefaultFormat.DateFormats = dateFormats;
            return GetBankStatement(fullFileName, DefaultFormat);
        }

        public override BankStatement GetBankStatement(string fullFileName, BankStatementFormat format)
        {
            if (!File.Exists(fullFileName))
            {
                throw new FileNotFoundException("CSV File not found.");
            }

            using (var stream = new FileStream(fullFileName, FileMode.Open, FileAccess.Read))
            {
                // A format that is not an AsciiImportFormat becomes null here. It then fails
                // inside the try and surfaces as InvalidFileFormatImportException.
                return GetBankTransactions(stream, format as AsciiImportFormat);
            }
        }

        private BankStatement GetBankTransactions(Stream stream, AsciiImportFormat format)
        {
            try
            {
                PlainTextParser plainTextParser = new PlainTextParser(format.Parameters, format);
                // The whole file is read at once because the parser splits the lines itself.
                string data = new StreamReader(stream).ReadToEnd();

                return plainTextParser.ParseContent(data);
            }
            catch (InvalidFileFormatImportException ex)
            {
                // rethrow imports exceptions, allow GUI to catch these and display them appropriately
                throw ex;
            }
            catch (Exception e)
            {
                // throw new wrapped import exception, so we all these can be handled in the top level exception handler
                throw new InvalidFileFormatImportException(InvalidFormatMessage, e);
            }
        }
    }
}
