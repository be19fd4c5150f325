/*
 * Turns delimited statement text into a BankStatement using a BankStatementParameters layout. It
 * drops the configured header and footer lines, reads the rest with the LumenWorks CsvReader, and
 * maps each record to a transaction by column position. Rows whose layout maps field "302" become
 * SageBankStatementTransaction objects with GCS and account data; other rows stay plain
 * BankStatementTransaction objects. After parsing, it runs the same transaction-type sync as
 * AutoSagePayFeedsParser.GetBankStatements, using the service key given at construction. The sync
 * is skipped when StatementData.sdf exists or the database version is 18 or lower.
 */
using LumenWorks.Framework.IO.Csv;
using Sage.Pastel.Persistence;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    public class CsvCustomParser : CsvParser
    {
        private readonly string serviceKey;
        // Contains statement information
        // This can be set, otherwise, use default
        public BankStatementParameters Parameters { get; set; } = new BankStatementParameters(); 

        #region Constructors
        /// <summary>
        /// The base class gets an empty array. serviceKey may stay null, because it is used only
        /// when the type sync has to call the service.
        /// </summary>
        public CsvCustomParser(string serviceKey = null): base(new string[] { })
        {
            this.serviceKey = serviceKey;
        }

        /// <summary>
        /// This replaces the default parameters created by the property initializer.
        /// </summary>
        public CsvCustomParser(string serviceKey, BankStatementParameters parameters)
        :this(serviceKey)
        {
            Parameters = parameters;
        }
        #endregion

        /// <summary>
        /// The decimal separator is always a dot whatever the machine culture, so "1234.50" gives
        /// 1234.50; a blank or whitespace value gives zero instead of failing.
        /// </summary>
        protected decimal parseAmount(string strVal)
        {
            NumberFormatInfo formatInfo = new NumberFormatInfo();
            formatInfo.NumberDecimalSeparator = ".";

            if (string.IsNullOrWhiteSpace(strVal))
            {
                return decimal.Zero;
            }

            return Convert.ToDecimal(strVal, formatInfo);
        }

        // Takes the file content as input and parses it
        // Returns the structured BankStatement
        public override BankStatement ParseContent(string fileContent)
        {
            BankStatement bankStatement = new BankStatement();

            // Use \r, \n for Unix Support
            var lines = fileContent.Split(new string[] { Environment.NewLine, "\r", "\n" },
                StringSplitOptions.RemoveEmptyEntries);

            // Empty lines were already removed by the split, so HeaderOffset and FooterOffset
            // count non-empty lines. For example, with 10 lines, HeaderOffset 1 and FooterOffset
            // 2, indices 1 to 7 are kept.
            StringBuilder sb = new StringBuilder();
            // Remove header and footer from statement

            for (int index = Parameters.HeaderOffset; index < lines.Count() - Parameters.FooterOffset; index++)
            {
                sb.AppendLine(lines[index]);
            }
            // Only unquoted values are trimmed, so spaces inside text qualifiers are kept.
            CsvReader csv = new CsvReader(new StringReader(sb.ToString()), Parameters.HasColumnHeaders,
                Parameters.Delimiter, Parameters.TextQualifier, CsvReader.DefaultEscape, CsvReader.DefaultComment, 
                ValueTrimmingOptions.UnquotedOnly);
            // Rows shorter than the layout yield empty strings for missing columns instead of
            // raising an error.
            csv.MissingFieldAction = MissingFieldAction.ReplaceByEmpty;
            csv.ParseError += new EventHandler<ParseErrorEventArgs>(reader_ParseError);

            int counter = 0;

            while (csv.ReadNextRecord())
            {
                counter++;

                IDataRecord record = csv;

                BankStatementTransaction transaction = new BankStatementTransaction();
                transaction.LinkTypeId = 1;
                // Parsing fails unless the date text matches one of Parameters.DateFormats
                // exactly, and that failure aborts the whole parse.
                transaction.Date = getDate(getPreProcessedValue(record, Parameters.Fields["Date"]),
                    Parameters.DateFormats);
                var descriptionField = Parameters.Fields["Description"];
                if(descriptionField.MultiColumn)
                {
                    // Build description from multiple columns with set separation
                    var description = new StringBuilder();

                    for (int i = 0; i < descriptionField.Positions.Length; i++)
                    {
                        // Skip anything not defined in the format (-1)
                        if(descriptionField.Positions[i] != -1)
                        {
                            // Each column is followed by the separator, and Trim below removes the
                            // trailing one only when the separator is whitespace.
                            description.Append(record.GetString(descriptionField.Positions[i])+descriptionField.MultiColumnSeparator);
                        }
                    }
                    transaction.Description = description.ToString().Trim();
                }
                else
                {
                    transaction.Description = getPreProcessedValue(record, Parameters.Fields["Description"]);
                }
                
                if (Parameters.Fields["Debit"].Position >= 0)
                {
                    transaction.InclusiveAmount = parseAmount(getPreProcessedValue(record,
                        Parameters.Fields["Debit"]));
                }
                // Credit is read only when Debit is unmapped or parsed to zero, and it is negated.
                // For example, an empty Debit with Credit "50.00" gives -50.00.
                if (Parameters.Fields["Credit"].Position >= 0 &&
                    transaction.InclusiveAmount == 0)
                {
                    transaction.InclusiveAmount = -parseAmount(getPreProcessedValue(record,
                        Parameters.Fields["Credit"]));
                }
                // A new GUID sits between the date and the account id, so identical rows still get
                // distinct ids.
                transaction.TransactionId = String.Format("{0}{1}{2}",
                    transaction.Date.ToString("yyyyMMdd"),
                        System.Guid.NewGuid().ToString(),
                        bankStatement.AccountId);
                // The document number is the date text, a hyphen, and the number
                // GetNextSequenceNumberForDate returns for that date; Reference then copies it.
                transaction.DocumentNumber = String.Format("{0}-{1}", transaction.Date.ToString("yyyyMMdd"),
                    GetNextSequenceNumberForDate(transaction.Date.ToString("yyyyMMdd")));
                transaction.Reference = transaction.DocumentNumber;
                transaction.TransactionType = getPreProcessedValue(record, Parameters.Fields["Type"]);
                // The ledger account is read only when the record has at least 11 fields, which
                // covers index 10 in the stock Netcash layout.
                transaction.SagePayLedgerAccount = record.FieldCount >= 11 ? getPreProcessedValue(record, Parameters.Fields["Account"]): "";
                if (Parameters.Fields["Symbol"] != null &&
                    Parameters.Fields["Symbol"].Position >= 0)
                {
                    // A "-" symbol marks a payment and flips the sign, so a Debit of 100.00 with
                    // "-" becomes -100.00. Any other symbol leaves the amount as it is.
                    if (getPreProcessedValue(record, Parameters.Fields["Symbol"]) == "-")
                    {
                        transaction.PaymentReceipt = "Payment";
                        transaction.InclusiveAmount *= -1;
                    }
                    else
                    {
                        transaction.PaymentReceipt = "Receipt";
                    }
                }
                else
                {
                    // Without a symbol column, the sign alone decides, and zero counts as a
                    // receipt.
                    transaction.PaymentReceipt = transaction.InclusiveAmount>=0?"Receipt":"Payment";
                }
                // Mapping field "302" switches the row to a Sage transaction, which defaults to
                // GCS "G" with an empty account.
                if (Parameters.Fields["302"] != null && Parameters.Fields["302"].Position >= 0)
                {
                    SageBankStatementTransaction sageTransaction = new SageBankStatementTransaction(transaction);
                    var type = getPreProcessedValue(record, Parameters.Fields["301"]);
                    var account = getPreProcessedValue(record, Parameters.Fields["302"]);
                    var ledger = record.FieldCount >= 11 ? getPreProcessedValue(record, Parameters.Fields["Account"]) : "";
                    sageTransaction.Account = "";
                    sageTransaction.GCS = "G";
                    sageTransaction.SagePayLedgerAccount = ledger;
                    // A type of 3 to 8 characters that starts with "C_" and has exactly one
                    // underscore is split: "C_ABC1" gives GCS "C" and account "ABC1". "C_A_B"
                    // matches this branch but fails the split, so it stays "G" and skips the
                    // else-if.
                    if (type.Length >= 3 && type.Length <= 8
                        && type.StartsWith("C_") )
                    {
                        var split = type.Split('_');
                        if (split.Length == 2)
                        {
                            sageTransaction.GCS = split[0];
                            sageTransaction.Account = split[1];
                        }
                    }
                    else if (account.Length >= 1 && account.Length <= 8)
                    {
                        sageTransaction.Extra1 = type;
                        sageTransaction.Extra2 = account;
                        sageTransaction.Account = account;
                        sageTransaction.GCS = "C";
                    }
                    bankStatement.Transactions.Add(sageTransaction);
                    // The bank name is set only when at least one Sage row appears, so plain
                    // layouts leave it unset.
                    bankStatement.BankName = "Netcash";
                }
                else
                {
                    bankStatement.Transactions.Add(transaction);
                }
            }


            if (File.Exists(Directory.GetCurrentDirectory() + @"\StatementData.sdf"))
            {
                return bankStatement;
            }

            VistaDBHelper vistaDbHelper = new VistaDBHelper();
            if (vistaDbHelper.GetDBVersion() > 18)
            {
                // The parser is built here so RetrieveTransactionTypes can be called, which
                // happens only when the local table is empty or new types are found.
                AutoSagePayFeedsParser parser = new AutoSagePayFeedsParser(serviceKey);
                var transactionTypesFromStatement = bankStatement.Transactions.Where(x => !string.IsNullOrEmpty(x.TransactionType)).Select(x => new Tuple<string, string>(x.TransactionType, x.SagePayLedgerAccount)).Distinct().ToList();

                var dbSagePayTypes = vistaDbHelper.GetSagePayTransactionTypes();
                if (dbSagePayTypes.Count == 0)
                {
                    var transactionTypes = parser.RetrieveTransactionTypes();
                    var newTypesList = ParseTransactionTypes(transactionTypes);
                    vistaDbHelper.UpdateSagePayTransactionTypes(newTypesList);
                    dbSagePayTypes = vistaDbHelper.GetSagePayTransactionTypes();
                }

                Func<String, Boolean> DbContainsType = i => dbSagePayTypes.Select(x => x.Item1).ToList().Contains(i);
                var newTypes = transactionTypesFromStatement.Where(x => !DbContainsType(x.Item1) && x.Item1 != "OBL" && x.Item1 != "CBL").ToList();
                Func<String, Boolean> NewTypesContainsType = i => newTypes.Select(x => x.Item1).ToList().Contains(i);
                if (newTypes.Count() > 0)
                {
                    try
                    {
                        var transactionTypes = parser.RetrieveTransactionTypes();
                        var newStatementTypes = ParseTransactionTypes(transactionTypes);
                        var newNewTypesList = newStatementTypes.Where(x => NewTypesContainsType(x.Item1)).ToList();
                        vistaDbHelper.UpdateSagePayTransactionTypes(newNewTypesList);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error updating Netcash types", ex);
                    }
                }
            }

            return bankStatement;
        }

        private List<Tuple<string, string, string>> ParseTransactionTypes(string typesStatement)
        {
            return typesStatement.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToTransactionTypeTupleList();
        }

        #region Helper Methods

        protected void reader_ParseError(object sender, ParseErrorEventArgs e)
        {

        }

        protected string getPreProcessedValue(IDataRecord record, BankStatementField field)
        {
            // Left padding to length 5 with '0' turns "42" into "00042"; values already at or
            // beyond PadLength are returned unchanged.
            string strVal = record.GetString(field.Position);

            // Apply padding if needed
            if (field.Padding == PaddingMode.Left)
            {
                return strVal.PadLeft(field.PadLength, field.PaddingChar);
            }
            else if (field.Padding == PaddingMode.Right)
            {
                return strVal.PadRight(field.PadLength, field.PaddingChar);
            }

            // Padding not needed
            return strVal;
        }

        // Attempt to select and apply date format from list
        protected DateTime getDate(string input, string[] formats)
        {
            try
            {
                // Parsing uses the invariant culture and succeeds if any listed format matches
                // exactly. A mismatch throws FormatException, which the catch rethrows unchanged.
                return DateTime.ParseExact(input, formats, System.Globalization.CultureInfo.InvariantCulture,
                    DateTimeStyles.None);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
