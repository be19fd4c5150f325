/*
 * Turns the full text of a fixed-width bank statement into a BankStatement, one transaction per
 * row between the header and footer offsets. Each row is cut into Date, Description, Debit and
 * optional Category values using the positions and lengths in Parameters. The amount is then
 * signed and scaled, a document number is built, and the row is dropped if its category appears in
 * the format's IgnoredCategories.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using System;
using System.Linq;
using System.Text;
namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.ASCII
{
    public class PlainTextParser: ParserBase
    {
        private BankStatementFormat format;

        public BankStatementParameters Parameters { get; set; }

        public PlainTextParser(BankStatementParameters parameters, BankStatementFormat format)
        {
            Parameters = parameters;
            this.format = format;
        }

        public override BankStatement ParseContent(string fileContent)
        {
            BankStatement bankStatement = new BankStatement();

            // The whole text is trimmed first, so a trailing newline does not produce an empty
            // final row; any '\r' left on a row is later folded away in the description.
            string[] fileRows = Regex.Split(fileContent.Trim(), "\\n");

            // With 10 rows, HeaderOffset 2 and FooterOffset 0, rows 2 to 9 are parsed.
            for (var i = Parameters.HeaderOffset; i < fileRows.Length - Parameters.FooterOffset; i++)
            {
                string row = fileRows[i];
                var transaction = new BankStatementTransaction {LinkTypeId = 1};
                // A date that does not match DateFormat throws here, and GetBankTransactions
                // rewraps it as InvalidFileFormatImportException.
                transaction.Date = DateTime.ParseExact(getFieldValue(row, Parameters.Fields["Date"]),
                    Parameters.DateFormat, System.Threading.Thread.CurrentThread.CurrentCulture,
                    DateTimeStyles.None);
                // Line breaks and runs of two or more whitespace characters become one space,
                // which joins padded multi-column text.
                transaction.Description =
                    Regex.Replace(getFieldValue(row, Parameters.Fields["Description"]), @"([\r\n]{1,2}|\s{2,})"
                    , " ").TrimEnd();
                transaction.InclusiveAmount = getAmount(getFieldValue(row, Parameters.Fields["Debit"]));
                // The new GUID makes the id different on every parse, even for identical rows.
                transaction.TransactionId = string.Format("{0}{1}{2}", transaction.Date.ToString("yyyyMMdd"),
                                                          Guid.NewGuid().ToString(), bankStatement.AccountId);
                transaction.DocumentNumber = string.Format("{0}-{1}", transaction.Date.ToString("yyyyMMdd"),
                                                           GetNextSequenceNumberForDate(transaction.Date.ToString("yyyyMMdd")));

                transaction.Reference = transaction.DocumentNumber;
                // A zero amount counts as a Receipt.
                transaction.PaymentReceipt = transaction.InclusiveAmount >= 0 ? "Receipt" : "Payment";
                
                // A negative Position means the format has no Category column.
                if (Parameters.Fields["Category"].Position >= 0)
                {
                    transaction.Category = getFieldValue(row, Parameters.Fields["Category"]).Trim();
                }

                // The comparison ignores case, so a row categorised "open" is dropped when "OPEN"
                // is ignored.
                if (!format.IgnoredCategories.Contains(transaction.Category, StringComparer.CurrentCultureIgnoreCase))
                {
                    bankStatement.Transactions.Add(transaction);
                }
            }
            return bankStatement;
        }

        private string getFieldValue(string line, BankStatementField field)
        {
            // Slots with position -1 are skipped, and slots that run past the row end add an empty
            // string.
            if (field.MultiColumn)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < field.Positions.Length; i++)
                {
                    if (field.Positions[i] != -1)
                    {
                        sb.Append(defaultSubstring(line, field.Positions[i], field.Lengths[i]));
                    }
                }

                return sb.ToString().Trim();
            }
            // A single-column field needs the row to be at least Position + Length characters
            // long, or Substring throws.
            return line.Substring(field.Position, field.Length);
        }

        /// <summary>
        /// By default when the input is not long enough to hold the requested substring, return the default value (empty string)
        /// </summary>
        private string defaultSubstring(string input, int start, int length, string defaultVal = "")
        {
            // For a 100-character row, start 78 and length 38 need 116 characters, so "" is
            // returned.
            if (input.Length < start + length)
                return defaultVal;
            return input.Substring(start, length);
        }

        private string truncatedSubstring(string input, int start, int length, string defaultVal = "")
        {
            if (input.Length < start)
                return defaultVal;
            return input.Substring(start, Math.Min(length, input.Length - (start + 1)));
        }

        private decimal getAmount(string rawValue)
        {
            Double multiplier = 1;
            Double amount = 0;
            if (rawValue.EndsWith("+") || rawValue.EndsWith("-"))
            {
                // Nedinform stores the sign at the end of the amount
                if (rawValue.EndsWith("-"))
                    multiplier = -1;
                amount = Double.Parse(rawValue.Substring(0, rawValue.Length - 1), CultureInfo.InvariantCulture);
            }
            else
            {
                amount = Double.Parse(rawValue, CultureInfo.InvariantCulture);
            }
            
            // Amounts without a decimal point are in cents: "000000000012345-" gives 12345 × -1 ×
            // 0.01 = -123.45.
            if (rawValue.IndexOf('.') < 0)
            {
                multiplier *= 0.01;
            }
            amount *= multiplier;

            return Convert.ToDecimal(amount);
        }
    }
}
