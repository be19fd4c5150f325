/*
 * Turns delimited bank statement text into a BankStatement with one transaction per CSV record.
 * The content is split into non-empty lines. When UsesHash is set, a trailing hash line is checked
 * and removed. Header and footer lines are then dropped, and the rest is passed to a LumenWorks
 * CsvReader. Each record is mapped through Parameters.Fields with helpers inherited from
 * CsvCustomParser, and its amount is signed and divided by 100.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LumenWorks.Framework.IO.Csv;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.CSV.Parsers
{
    public class CsvMaybankParser : CsvCustomParser
    {
        public CsvMaybankParser(BankStatementParameters parameters)
        {
            Parameters = parameters;
        }
        public override BankStatement ParseContent(string fileContent)
        {
            var statement = new BankStatement();

            // Splitting on every newline form with RemoveEmptyEntries drops blank lines, so the
            // hash check and the header and footer offsets count only non-empty lines.
            var splitDoc = fileContent.Split(new[] { Environment.NewLine, "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToArray();

            if (Parameters.UsesHash)
            {
                //Start hash check
                bool isMatch = new Regex("^[A-Fa-f0-9]{32}$").IsMatch(splitDoc.Last());
                if (isMatch)
                {
                    //Hash
                    var hash = splitDoc.Last();

                    //Minus hash
                    var minusHash = Regex.Replace(fileContent, "(\r\n|\r|\n)" + hash + "[\r\n]*$", "");

                    //Test hash
                    if (ComputeHash(minusHash, Parameters.HashSettings.Salt, BankStatementParameters.SaltLocation.End).ToUpper() != hash.ToUpper())
                    {
                        throw new Exception("Unable to import file. Content may be tampered with or the file may be corrupt.");
                    }
                    else
                    {
                        //Remove Hash
                        splitDoc = splitDoc.Take(splitDoc.Length-1).ToArray();
                    }
                }
                else
                {
                    throw new Exception("Unable to import file. Content may be tampered with or the file may be corrupt.");
                }
                //End hash check
            }

            var body = new StringBuilder();
            // Keeps rows from HeaderOffset up to, but not including, Length minus FooterOffset;
            // with 10 lines, HeaderOffset 2 and FooterOffset 1, rows 2 to 8 are kept.
            for (var row = Parameters.HeaderOffset; row < splitDoc.Length - Parameters.FooterOffset; row++)
                body.AppendLine(splitDoc[row]);

            var reader = new CsvReader(new StringReader(body.ToString()), Parameters.HasColumnHeaders, Parameters.Delimiter,
                                        Parameters.TextQualifier, CsvReader.DefaultEscape, CsvReader.DefaultComment, ValueTrimmingOptions.UnquotedOnly) {MissingFieldAction = MissingFieldAction.ReplaceByEmpty};

            reader.ParseError += reader_ParseError;

            var rowIndex = 0;
            while (reader.ReadNextRecord())
            {
                rowIndex++;
                IDataRecord record = reader;

                var transaction = new BankStatementTransaction {LinkTypeId = 1};

                transaction.Date = getDate(getPreProcessedValue(record, Parameters.Fields["Date"]), Parameters.DateFormats);
                var descriptionField = Parameters.Fields["Description"];
                if (descriptionField.MultiColumn)
                {
                    var description = new StringBuilder();
                    for (var colIndex = 0; colIndex < descriptionField.Positions.Length; colIndex++)
                    {
                        if (descriptionField.Positions[colIndex] != -1)
                        {
                            description.Append(record.GetString(descriptionField.Positions[colIndex]) + descriptionField.MultiColumnSeparator);
                        }
                    }
                    transaction.Description = description.ToString().Trim();
                }
                else
                {
                    transaction.Description = getPreProcessedValue(record, descriptionField);
                }

                // A debit value is taken as positive; a position below zero means the column is
                // not mapped.
                if (Parameters.Fields["Debit"].Position >= 0)
                {
                    transaction.InclusiveAmount = parseAmount(getPreProcessedValue(record, Parameters.Fields["Debit"]));
                }
                if (Parameters.Fields["Credit"].Position >= 0 && transaction.InclusiveAmount == 0)
                {
                    transaction.InclusiveAmount = -parseAmount(getPreProcessedValue(record, Parameters.Fields["Credit"]));
                }
                transaction.InclusiveAmount = transaction.InclusiveAmount/100;
                // The new GUID keeps ids distinct even for rows with the same date.
                transaction.TransactionId = string.Format("{0}{1}{2}", transaction.Date.ToString("yyyyMMdd"), Guid.NewGuid().ToString(), statement.AccountId);
                // DocumentNumber is the date as yyyyMMdd plus a per-date sequence number from the
                // base class, and it is also the default Reference.
                transaction.DocumentNumber = string.Format("{0}-{1}", transaction.Date.ToString("yyyyMMdd"), GetNextSequenceNumberForDate(transaction.Date.ToString("yyyyMMdd")));
                transaction.Reference = transaction.DocumentNumber;

                var source = getPreProcessedValue(record, Parameters.Fields["Code"]);
                if (source == "6610" || source == "4611")
                {
                    // For these codes, Reference becomes the first 20 characters of the
                    // description, or all of it if it is shorter; Math.Min keeps Substring within
                    // range.
                    transaction.Reference = transaction.Description.Substring(0, Math.Min(20, transaction.Description.Length));
                    transaction.UseTransactionReference = true;
                }

                // This first label comes from the amount's sign and may be replaced by the Symbol
                // column below.
                transaction.PaymentReceipt = transaction.InclusiveAmount >= 0 ? "Receipt" : "Payment";

                if (Parameters.Fields["Symbol"] != null && Parameters.Fields["Symbol"].Position >= 0)
                {
                    var symbol = getPreProcessedValue(record, Parameters.Fields["Symbol"]);
                    // DR always marks a payment and multiplies the amount by -1, whatever its
                    // current sign.
                    if (symbol == "DR")
                    {
                        transaction.PaymentReceipt = "Payment";
                        transaction.InclusiveAmount = transaction.InclusiveAmount * -1;
                    }
                    else if (symbol == "CR")
                    {
                        transaction.PaymentReceipt = "Receipt";
                    }
                }
                else
                {
                    transaction.PaymentReceipt = transaction.InclusiveAmount >= 0 ? "Receipt" : "Payment";
                }
                statement.Transactions.Add(transaction);
            }
            return statement;
        }
    }
}
