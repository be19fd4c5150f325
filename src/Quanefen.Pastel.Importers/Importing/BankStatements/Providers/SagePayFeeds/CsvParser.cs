/*
 * Turns comma-separated statement text into a BankStatement. SplitLine first flattens the whole
 * text into one array of fields, and ParseContent then reads that array three fields at a time as
 * date, description and signed amount. SplitLine treats commas and line breaks alike as separators
 * and honours double quotes, so records are found only by field order. Each record gets a per-date
 * sequence number from the inherited GetNextSequenceNumberForDate, so the order of records in the
 * text fixes their document numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quanefen.Pastel.Common.Importing;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    public class CsvParser:ParserBase
    {
        /// <summary>
        /// DateTime.ParseExact tries these formats on the first field of each record; a date that
        /// matches none of them throws FormatException.
        /// </summary>
        protected string[] _dateFormats;

        public CsvParser(params string[] dateFormats)
        {
            _dateFormats = dateFormats;
        }

        public override BankStatement ParseContent(string fileContent)
        {
            BankStatement result = new BankStatement();

            var lines = SplitLine(fileContent.Trim());
            // The two ++i below make each pass consume three elements, so the element count must
            // be a multiple of three or indexing past the end throws; six elements, for example,
            // make two transactions.
            for (int i = 0; i < lines.Count(); i++)
            {
                BankStatementTransaction transaction = new BankStatementTransaction
                {
                    LinkTypeId = 1,
                    Date = DateTime.ParseExact(lines[i], _dateFormats, System.Threading.Thread.CurrentThread.CurrentCulture, System.Globalization.DateTimeStyles.None),
                    Description = lines[++i],
                    InclusiveAmount = Convert.ToDecimal(lines[++i])
                };

                // The new GUID makes the id unique per parse, so importing the same text twice
                // gives different ids.
                transaction.TransactionId = string.Format("{0}{1}{2}", transaction.Date.ToString("yyyyMMdd"),
                    Guid.NewGuid().ToString(), result.AccountId);
                transaction.DocumentNumber = string.Format("{0}-{1}", transaction.Date.ToString("yyyyMMdd"),
                    GetNextSequenceNumberForDate(transaction.Date.ToString("yyyyMMdd")));
                transaction.Reference = transaction.DocumentNumber;
                // A zero amount counts as a receipt.
                transaction.PaymentReceipt = transaction.InclusiveAmount >= 0 ? "Receipt" : "Payment";
                
                result.Transactions.Add(transaction);
            }

            return result;
        }

        /// <summary>
        /// Splits on commas and line breaks outside quotes into one flat array, e.g. a,"b, c",1
        /// CRLF d,e,2 gives a, "b, c", 1, d, e, 2.
        /// </summary>
        internal static String[] SplitLine(String pLine)
        {
            List<String> lElements = new List<String>();
            Boolean lTextCSV = false, lQuotationOpened = false;
            StringBuilder lCurrentText = new StringBuilder();

            // A bare \n is rewritten to \r\n, so only the \r case ends an element and the \n after
            // it just resets the quote state.
            foreach (Char c in Regex.Replace(pLine, "(?<!\r)\n", "\r\n").ToCharArray())
                switch (c.ToString())
                {
                    // lTextCSV is true only right after a quote, so in "a""b" the second quote of
                    // the pair is appended, giving a"b.
                    case "\"":
                        if (lTextCSV && !lQuotationOpened)
                            lCurrentText.Append(c);
                        lQuotationOpened = !lQuotationOpened;
                        lTextCSV = true;
                        break;
                    case ",":
                        lTextCSV = false;
                        if (lQuotationOpened)
                        {
                            lCurrentText.Append(c);
                            continue;
                        }
                        lElements.Add(lCurrentText.ToString());
                        lCurrentText.Remove(0, lCurrentText.Length);
                        continue;
                    case "\n":
                        if (lTextCSV && !lQuotationOpened)
                            lCurrentText.Append(c);
                        lTextCSV = false;
                        lQuotationOpened = false;
                        break;
                    case "\r":
                        lTextCSV = false;
                        // Inside quotes the \r is dropped without ending the element, and the \n
                        // case that follows clears the open-quote flag.
                        if (lQuotationOpened)
                            continue;
                        lElements.Add(lCurrentText.ToString());
                        lCurrentText.Remove(0, lCurrentText.Length);
                        continue;
                    default:
                        lTextCSV = false;
                        lCurrentText.Append(c);
                        break;
                }

            // Only the last element is trimmed; ParseContent trims the input first, so a trailing
            // line break adds no empty element.
            lElements.Add(lCurrentText.ToString().Trim());
            lCurrentText.Remove(0, lCurrentText.Length);

            return lElements.ToArray();
        }
    }
}
