/*
 * Imports Netcash statement files with CSV or TXT extensions and is exported through MEF as an
 * import provider. It reads the whole file and hands the text to CsvCustomParser together with the
 * chosen format's parameters. Its one stock format describes a tab-delimited layout with no header
 * row and columns mapped by index. Any failure while reading or parsing becomes
 * InvalidFileFormatImportException, worded from the format's FormatErrorMessage when that is set.
 * Set supplies the service key that the parser passes on for the transaction-type sync.
 */
using Quanefen.Pastel.Common.Exceptions;
using Quanefen.Pastel.Common.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    [Export(typeof(IBankStatementImportProvider))]
    public sealed class CsvImporter : BankStatementImportProviderBase
    {
        private const string title = "Netcash CSV Importer";
        private const string description = "Netcash Statement CSV Importer";
        private const string providerId = "FF7C6DE2-46A6-42C0-BBF2-4CC37735A9F5";
        private const string supportedFileTypes = "CSV,TXT";

        public const string MSG_INVALID_FORMAT = "File format is invalid.";

        private ILogger logger;
        private string serviceKey;

        public override string Title
        {
            get { return title; }
        }

        public override string Description
        {
            get { return description; }
        }

        public override Guid ProviderId
        {
            get { return new Guid(providerId); }
        }

        public override List<string> SupportedFileTypeExtensions
        {
            // "CSV,TXT" splits into two entries, although the stock format itself lists only CSV.
            get { return supportedFileTypes.Split(',').ToList(); }
        }


        public CsvImporter()
        {
            logger = Logger.Create();
            populateStockFormats();
        }




        private void populateStockFormats()
        {
            var fileTypeExtensions = new string[] { "CSV" }.ToList();

            CsvImportFormat netcash = new CsvImportFormat(this, new Guid("322554d4-140c-41fb-9a7e-c99cbd685bcc"))
            {
                Title = "Netcash"
            };
            var parameters = netcash.Parameters;
            netcash.SupportedFileTypeExtensions = fileTypeExtensions;
            netcash.SupportedCountryCodes.Add("ZA");
            // Columns are zero-based indexes into each tab-separated row: date 0, type 1,
            // description 3, amount 4, sign symbol 5, fields 301 to 303 at 7 to 9, and ledger
            // account 10. This matches the parser's check for at least 11 fields.
            parameters.Fields["Date"].Position = 0;
            parameters.Fields["Debit"].Position = 4;
            parameters.Fields["Description"].Position = 3;
            parameters.Fields["Symbol"].Position = 5;
            parameters.Fields["301"].Position = 7;
            parameters.Fields["302"].Position = 8;
            parameters.Fields["303"].Position = 9;
            parameters.Fields["Type"].Position = 1;
            parameters.Fields["Account"].Position = 10;
            parameters.HasColumnHeaders = false;
            parameters.HeaderOffset = 0;
            parameters.Delimiter = '\t';
            formats.Add(netcash);
        }

        // Import using date formats
        public BankStatement GetBankStatement(string fullFileName, params string[] dateFormats)
        {
            (DefaultFormat as CsvImportFormat).Parameters.DateFormats = dateFormats;
            // The date formats are written into the default format's shared parameters, so they
            // stay in effect for later imports that use that format.
            return GetBankStatement(fullFileName, DefaultFormat);
        }

        public override BankStatement GetBankStatement(string fullFileName, BankStatementFormat format)
        {
            // The file's existence is checked before any stream is opened.
            if (!File.Exists(fullFileName))
            {
                throw new FileNotFoundException("CSV File not found.");
            }

            // format must be a CsvImportFormat, since its Parameters are read through the cast.
            return GetBankTransactions(new FileStream(fullFileName, FileMode.Open, FileAccess.Read), format as CsvImportFormat);
        }

        // Gets rows from stream which an input file is resolved to
        private BankStatement GetBankTransactions(Stream stream, CsvImportFormat format)
        {
            try
            {
                // serviceKey remains null unless Set was called first.
                CsvCustomParser csvParser = new CsvCustomParser(serviceKey,format.Parameters);
                StreamReader reader = new StreamReader(stream);
                var fileContent = reader.ReadToEnd();
                // Closing the StreamReader also closes the underlying FileStream.
                reader.Close();
                BankStatement bankStatement = csvParser.ParseContent(fileContent);
                return bankStatement;
            }
            catch (Exception x)
            {
                if (!string.IsNullOrWhiteSpace(format.FormatErrorMessage))
                {
                    // FormatErrorMessage is used as a format string, with {0} replaced by the
                    // original message. Only that message is carried, not the original exception.
                    throw new InvalidFileFormatImportException(string.Format(format.FormatErrorMessage, x.Message));
                }
                else
                {
                    throw new InvalidFileFormatImportException(MSG_INVALID_FORMAT +
                        Environment.NewLine + x.Message);
                }
            }           
        }    
        
        public void Set(string serviceKey)
        {
            this.serviceKey = serviceKey;
        }
    }
}
