/*
 * Registers an OFX/OFC import provider with eight stock bank formats, and loads a statement file
 * through the parser that suits its header. GetBankStatement checks that the file exists, and
 * LoadOfxFile reads the whole text and chooses a parser. A leading <OFC> selects the OFC parser.
 * Otherwise the three digits after VERSION decide: 200 and above goes to the format's XML parser,
 * after anything past </OFX> is cut off, and lower values go to its SGML parser. Any failure
 * during loading comes out as InvalidFileFormatImportException. The result is reversed when its
 * first row is dated later than its last.
 */
using System.Linq;
using Quanefen.Pastel.Common.Exceptions;
using Quanefen.Pastel.Common.Importing;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Logging;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.OFX
{
    /// <summary>
    /// Exported through MEF as an IBankStatementImportProvider, so it is found by its contract type
    /// rather than constructed by name.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IBankStatementImportProvider))]
    internal sealed class OfxImporter : BankStatementImportProviderBase
    {
        #region Constants

        private const string OFX_VERSION = "VERSION";
        private const string OFX_HEADER = "OFXHEADER";
        private const string title = "OFX/OFC (Generic)";
        private const string description = "Bank Statement OFX/OFC Importer";
        private const string providerId = "FDD3A680-2CBD-4610-99A0-2A89B1F21FD9";

        #endregion Constants

        #region Fields

        private const string supportedFileTypes = "OFX,OFC";
        private string bankName;
        private ILogger logger;

        #endregion Fields

        #region Properties

        public override string Title { get { return title; } }

        public override string Description { get { return description; } }

        public override Guid ProviderId { get { return new Guid(providerId); } }

        /// <summary>
        /// Builds a new list on every read, e.g. "OFX,OFC" becomes ["OFX", "OFC"].
        /// </summary>
        public override System.Collections.Generic.List<string> SupportedFileTypeExtensions
        {
            get { return supportedFileTypes.Split(',').ToList(); }
        }

        #endregion Properties

        #region Constructors

        public OfxImporter()
        {
            logger = Logger.Create();

            populateStockFormats();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Adds all eight formats, each with a fixed Guid, to the base formats list. Every one
        /// shares the same extension list instance, the seven bank formats are limited to ZA, and
        /// the generic one uses "*". Only the Mercantile format swaps in its own parsers.
        /// </summary>
        private void populateStockFormats()
        {
            var fileTypeExtensions = new[] { "OFX", "OFC" }.ToList();

            var absaBanking = new OfxImportFormat(this, new Guid("05B0C6FE-53A7-42B2-B4B8-C56C883D2AE9")) { Title = "ABSA Internet Banking", SupportedFileTypeExtensions = fileTypeExtensions };
            absaBanking.SupportedCountryCodes.Add("ZA");
            formats.Add(absaBanking);

            var fnbBanking = new OfxImportFormat(this, new Guid("9E54C7D4-76A5-4361-990D-148C01217B7B")) { Title = "FNB Personal Banking", SupportedFileTypeExtensions = fileTypeExtensions };
            fnbBanking.SupportedCountryCodes.Add("ZA");
            formats.Add(fnbBanking);

            var fnbBusinessBanking = new OfxImportFormat(this, new Guid("54DECFF9-B200-46AA-8E42-348B3D830E37")) { Title = "FNB Business Banking (OFX)", SupportedFileTypeExtensions = fileTypeExtensions };
            fnbBusinessBanking.SupportedCountryCodes.Add("ZA");
            formats.Add(fnbBusinessBanking);

            var standardBanking = new OfxImportFormat(this, new Guid("9DE9AAE2-9EBC-47BF-BC8F-580F6C9BB915")) { Title = "Standard Bank (OFX)", SupportedFileTypeExtensions = fileTypeExtensions };
            standardBanking.SupportedCountryCodes.Add("ZA");
            formats.Add(standardBanking);

            var mercantileBanking = new OfxImportFormat(this, new Guid("0B2D9CE6-6BEE-4E2D-99AE-2CFCE6C1A297")) { Title = "Mercantile Bank", SupportedFileTypeExtensions = fileTypeExtensions };
            mercantileBanking.SupportedCountryCodes.Add("ZA");
            mercantileBanking.SgmlParser = new CustomParsers.SGML.SgmlMercantileParser();
            mercantileBanking.OfxParser = new CustomParsers.OFX.OfxMercantileParser();
            formats.Add(mercantileBanking);

            var nedbank = new OfxImportFormat(this, new Guid("7E58FACB-9F87-4090-A3C8-89F38C43A285")) { Title = "Nedbank", SupportedFileTypeExtensions = fileTypeExtensions };
            nedbank.SupportedCountryCodes.Add("ZA");
            formats.Add(nedbank);

            var capitecBank = new OfxImportFormat(this, new Guid("EF4FA25A-A9D5-4491-A077-9BB67F04C9E9")) { Title = "Capitec (OFX)", SupportedFileTypeExtensions = fileTypeExtensions };
            capitecBank.SupportedCountryCodes.Add("ZA");
            formats.Add(capitecBank);

            var genericFormat = new OfxImportFormat(this, new Guid("3F6D1C2A-8B47-4E59-A1D3-6C2E9F0B7A45")) { Title = title, SupportedFileTypeExtensions = fileTypeExtensions };
            genericFormat.SupportedCountryCodes.Add("*");
            formats.Add(genericFormat);
        }

        /// <summary>
        /// The reader is disposed on exit, closing the FileStream that GetBankStatement opened.
        /// </summary>
        private static BankStatement LoadOfxFile(Stream stream, OfxImportFormat format)
        {
            try
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    String fileContent = reader.ReadToEnd();
                    reader.Close();

                    ParserBase parser;

                    // The OFC check is only at offset zero, so leading whitespace or a byte-order
                    // mark sends the file down the OFX path.
                    if (fileContent.StartsWith("<OFC>", StringComparison.CurrentCultureIgnoreCase))
                    {
                        parser = new OfcParser();
                    }
                    else
                    {
                        // VERSION is looked for only after OFXHEADER; if OFXHEADER is absent the
                        // -1 start index makes IndexOf throw, and that is wrapped below.
                        int where = fileContent.IndexOf(OFX_VERSION, fileContent.IndexOf(OFX_HEADER));
                        int offset = 2;

                        if (where < 0)
                        {
                            throw new InvalidFileFormatImportException("Invalid OFX/OFC file format.");
                        }

                        // An SGML header reads VERSION:102, so one character (the colon) is
                        // skipped; an XML header reads VERSION="211", so two (equals sign and
                        // quote) are skipped.
                        if (fileContent.Substring(where + OFX_VERSION.Length, 1) == ":")
                            offset = 1;

                        // Reads exactly three characters, e.g. 102 or 211; anything that is not an
                        // integer throws FormatException and is wrapped below.
                        double version = Convert.ToInt32(fileContent.Substring((where + OFX_VERSION.Length) + offset, 3));

                        // For example, 211 selects the XML parser and 102 selects the SGML parser.
                        if (version >= 200)
                        {
                            parser = format.OfxParser;
                            fileContent = preParse(fileContent);
                        }
                        else
                        {
                            parser = format.SgmlParser;
                        }
                    }

                    return parser.ParseContent(fileContent);
                }
            }
            catch (InvalidFileFormatImportException ex)
            {
                // Format errors raised above pass through as they are.
                throw ex;
            }
            catch (Exception ex)
            {
                // Every other failure, such as a missing element, a bad date or an amount that
                // will not convert, is reported with the same message and kept as the inner
                // exception.
                throw new InvalidFileFormatImportException("Invalid OFX/OFC file format.", ex);
            }
        }

        private static String preParse(string fileContent)
        {
            fileContent = trimOfxTail(fileContent);

            return fileContent;
        }

        /// <summary>
        /// XDocument.Load rejects content after the root element, so everything after the first
        /// case-insensitive &lt;/ofx&gt; is dropped, and the text is returned unchanged when there
        /// is no such tag or nothing follows it.
        /// </summary>
        static String trimOfxTail(string input)
        {
            Match match = Regex.Match(input, Regex.Escape("</ofx>"), RegexOptions.IgnoreCase);

            if (match.Success && input.Length > match.Index + match.Length)
                return input.Remove(match.Index + match.Length);

            return input;
        }

        /// <summary>
        /// Stores the date formats on DefaultFormat and then loads the file with that format.
        /// </summary>
        public BankStatement GetBankStatement(String fullFileName, params string[] dateFormats)
        {
            DefaultFormat.DateFormats = dateFormats;

            return GetBankStatement(fullFileName, DefaultFormat);
        }

        public override BankStatement GetBankStatement(string fullFileName, BankStatementFormat format)
        {
            if (!File.Exists(fullFileName))
                throw new FileNotFoundException("File not found.");

            // A format that is not an OfxImportFormat arrives as null; only the <OFC> path can
            // succeed without it.
            BankStatement bankStatement = LoadOfxFile(new FileStream(fullFileName, FileMode.Open, FileAccess.Read), format as OfxImportFormat);

            // Only the first and last dates are compared, e.g. a statement listed newest first is
            // flipped to oldest first, and the rows in between are not sorted.
            if (bankStatement.Transactions.Count > 1 && bankStatement.Transactions[0].Date > bankStatement.Transactions[bankStatement.Transactions.Count - 1].Date)
                bankStatement.Transactions.Reverse();

            return bankStatement;
        }

        #endregion Methods
    }
}
