/*
 * Turns QIF text into a BankStatement by finding each line that starts with D and reading that
 * record's date, payee or memo, and amount fields. Each record becomes one cashbook transaction,
 * marked as a receipt or a payment by the sign of its amount. Lines must end in CRLF, because
 * every field is located by searching for a "\r\n" marker followed by its code letter.
 */
using System;
using System.Threading; 

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.QIF
{
    /// <summary>
    /// Parse Incoming QIF file format into a Bank Statement 
    /// </summary>
    internal sealed class QifParser : Common.Importing.ParserBase
    {
        /// <summary>
        /// Parse the QIF file content into a  Bank Statement
        /// </summary>
        override public BankStatement ParseContent(String fileContent)
        {
            BankStatement statement = new BankStatement(); 
            BankStatementTransaction trans; 
            // The current culture's short date pattern is tried first, then the fixed patterns;
            // ParseExact throws if none of them matches.
            string[] dateFormats = new string[] { System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern, "dd/MM/yy", "yy/MM/dd", "MM/dd/yy", "dd/MM/yyyy" };      //Common Date formats 			
            // Each pass skips the three characters of "\r\nD" so the next search starts after this
            // date marker.
            for (int transpos = fileContent.IndexOf("\r\nD"); transpos >= 0; transpos = fileContent.IndexOf("\r\nD", transpos + 3))
            {
                trans = new BankStatementTransaction(); 
                trans.LinkTypeId = 1;       // Cashbook Bank Transcation Type  
                // Get Date
                String value = fileContent.Substring(fileContent.IndexOf("\r\nD", transpos) + 3, fileContent.IndexOf("\r\n", fileContent.IndexOf("\r\nD", transpos) + 3) - fileContent.IndexOf("\r\nD", transpos) - 3);
                trans.Date = DateTime.ParseExact(value, dateFormats, System.Threading.Thread.CurrentThread.CurrentCulture, System.Globalization.DateTimeStyles.None);
                // Get Description 
                int recordEnd = fileContent.IndexOf("\r\n^", transpos) >= 0 ? fileContent.IndexOf("\r\n^", transpos) : fileContent.Length;
                // Uses the payee (P) line if there is one, else the memo (M) line, else an empty
                // string; the search stops at this record's "^" line, or at the end of the text.
                trans.Description = fileContent.IndexOf("\r\nP", transpos, recordEnd - transpos) > 0 ? fileContent.Substring(fileContent.IndexOf("\r\nP", transpos) + 3, fileContent.IndexOf("\r\n", fileContent.IndexOf("\r\nP", transpos) + 3) - fileContent.IndexOf("\r\nP", transpos) - 3) :
                    (fileContent.IndexOf("\r\nM", transpos, recordEnd - transpos) > 0 ? fileContent.Substring(fileContent.IndexOf("\r\nM", transpos) + 3, fileContent.IndexOf("\r\n", fileContent.IndexOf("\r\nM", transpos) + 3) - fileContent.IndexOf("\r\nM", transpos) - 3) : String.Empty);
                // Get Inclusive Amount 
                trans.InclusiveAmount = Convert.ToDecimal(fileContent.Substring(fileContent.IndexOf("\r\nT", transpos) + 3, fileContent.IndexOf("\r\n", fileContent.IndexOf("\r\nT", transpos) + 3) - fileContent.IndexOf("\r\nT", transpos) - 3));
                // A new Guid makes each id unique, even for identical records.
                trans.TransactionId = string.Format("{0}{1}{2}", trans.Date.ToString("yyyyMMdd"), Guid.NewGuid().ToString(), statement.AccountId);
                // The sequence is asked for by the same yyyyMMdd text, so transactions on one date
                // are numbered within that date.
                trans.DocumentNumber = string.Format("{0}-{1}", trans.Date.ToString("yyyyMMdd"),  GetNextSequenceNumberForDate( trans.Date.ToString("yyyyMMdd"))); 
                trans.Reference = trans.DocumentNumber; 
                // An amount of zero counts as a receipt.
                trans.PaymentReceipt = trans.InclusiveAmount >= 0 ? "Receipt" : "Payment"; 
                // Add to Transactions		
                statement.Transactions.Add(trans);
            }
            // If the text has no "\r\nD" marker, the statement comes back with no transactions.
            return statement;
        }

    }
}
