/*
 * Reads SGML (OFX 1.x) statements with plain string searches instead of an XML parser, because
 * their tags need not be closed. Header values come from the first matching tag anywhere in the
 * text. Each transaction is the stretch of text from one <STMTTRN> to the next. Both ParseContent
 * and its subclasses use GetValueFromNodeName, which returns a default when a tag is missing or
 * empty.
 */
using Quanefen.Pastel.Common.Importing;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Enum;
using System;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.OFX
{
    internal class SgmlParser : OfxParserBase
    {
        public override BankStatement ParseContent(string fileContent)
        {
            var bankStatement = new BankStatement();

            bankStatement.BankName = GetValueFromNodeName(fileContent, BANK_NAME);
            bankStatement.AccountId = GetValueFromNodeName(fileContent, ACCOUNT_NUMBER);

            BankAccountType bankAccTypeEnum;

            if (System.Enum.TryParse<BankAccountType>(GetValueFromNodeName(fileContent, ACCOUNT_TYPE).ToUpper(), out bankAccTypeEnum))
                bankStatement.AccountType = bankAccTypeEnum;

            // Starting the search at the tag's own length means a <STMTTRN> at offset zero is not
            // found.
            int where = fileContent.IndexOf(GetTaggedNode(STATEMENT_TRANSACTION), GetTaggedNode(STATEMENT_TRANSACTION).Length); //Start at first occurrence

            while (where >= 0)
            {
                int next = fileContent.IndexOf(GetTaggedNode(STATEMENT_TRANSACTION), where + GetTaggedNode(STATEMENT_TRANSACTION).Length); //Next occurrence
                // The final chunk extends to the end of the text, so it also contains the closing
                // tags and anything after them.
                string transactionContent = fileContent.Substring(where, (next >= 0 ? next : fileContent.Length) - where);

                var trans = new BankStatementTransaction();

                trans.LinkTypeId = 1;

                // A missing or empty DTPOSTED falls back to NULL_DATE_VAL instead of throwing;
                // other text must match one of the three exact formats.
                trans.Date = DateTime.ParseExact(GetValueFromNodeName(transactionContent, TRANSACTION_DATE, NULL_DATE_VAL).Trim(), new[] { "yyyyMMdd", "yyyy-MM-dd", "yyyyMMddHHmmss" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);

                trans.InclusiveAmount = Convert.ToDecimal(GetValueFromNodeName(transactionContent, TRANSACTION_AMOUNT, "0"), System.Globalization.CultureInfo.InvariantCulture);

                trans.TransactionId = GetValueFromNodeName(transactionContent, TRANSACTION_ID);

                trans.Description = 
                    GetValueFromNodeName(transactionContent, TRANSACTION_MEMO) != string.Empty ? GetValueFromNodeName(transactionContent, TRANSACTION_MEMO) : (GetValueFromNodeName(transactionContent, TRANSACTION_NAME) != string.Empty ? GetValueFromNodeName(transactionContent, TRANSACTION_NAME) : string.Empty);

                trans.TransactionId = String.Format("{0}{1}{2}", trans.Date.ToString("yyyyMMdd"), trans.TransactionId, bankStatement.AccountId);

                // The date is re-formatted to yyyyMMdd before numbering, so time-stamped and plain
                // dates on the same day share one key.
                trans.DocumentNumber = String.Format("{0}-{1}", trans.Date.ToString("yyyyMMdd"), GetNextSequenceNumberForDate(trans.Date.ToString("yyyyMMdd")));

                trans.Reference = trans.DocumentNumber;

                trans.OriginalDocumentNumber = trans.DocumentNumber;

                trans.PaymentReceipt = trans.InclusiveAmount >= 0 ? "Receipt" : "Payment";

                bankStatement.Transactions.Add(trans);

                where = next;

            }
            return bankStatement;
        }

        /// <summary>
        /// Finds the first &lt;nodeName&gt; and returns the trimmed text up to the next "&lt;",
        /// e.g. "&lt;TRNAMT&gt; -150.00\n&lt;FITID&gt;" yields "-150.00". Including the brackets in
        /// the search keeps NAME from matching a longer tag that merely ends in NAME.
        /// </summary>
        protected string GetValueFromNodeName(string fileContent, string nodeName, string defaultVal = "")
        {
            if (fileContent.IndexOf(GetTaggedNode(nodeName)) == -1)
                return defaultVal;

            int index = fileContent.IndexOf(GetTaggedNode(nodeName)) + GetTaggedNode(nodeName).Length;

            // If no "<" follows the tag, the negative length makes Substring throw
            // ArgumentOutOfRangeException.
            string foundVal = fileContent.Substring(index, fileContent.IndexOf("<", index) - index).Trim();

            if (foundVal.Length == 0)
                return defaultVal;

            return foundVal;
        }

        protected string GetTaggedNode(string nodeText)
        {
            return string.Format("<{0}>", nodeText);
        }
    }
}
