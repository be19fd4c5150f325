/*
 * Turns an OFX 2.x XML statement into a BankStatement and splits any per-transaction fee into a
 * row of its own. The text is loaded into an XDocument. Bank and account come from the first
 * BANKACCTFROM, and each STMTTRN under the first BANKTRANLIST becomes one row. A STMTTRN that also
 * has a FEE element adds a second row straight after its parent. That row has the same date and
 * FITID, the FEE amount, and a "Fee for " description. A missing required element throws, and
 * LoadOfxFile turns that into an invalid-format error.
 */
using Quanefen.Pastel.Common.Importing;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Enum;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.OFX.CustomParsers.OFX
{
    internal sealed class OfxMercantileParser : OfxMercantileParserBase
    {
        public override BankStatement ParseContent(string fileContent)
        {
            XDocument doc;
            // DTDs are ignored and no resolver is set, so a DOCTYPE or external reference in the
            // file is not acted on; whitespace-only nodes are dropped.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreWhitespace = true };
            using (var reader = XmlReader.Create(new StringReader(fileContent), settings))
                doc = XDocument.Load(reader);
            // The tag fields convert to XNames with no namespace, so only unqualified elements
            // match; First throws when BANKACCTFROM is absent, and a missing BANKID or ACCTID
            // throws on .Value.
            XElement bankAccount = doc.Descendants(FROM_BANK_ACCOUNT).First();

            BankStatement bankStatement = new BankStatement();
            bankStatement.BankName = bankAccount.Element(BANK_NAME).Value;
            bankStatement.AccountId = bankAccount.Element(ACCOUNT_NUMBER).Value;

            var transactions = doc.Descendants(BANK_TRANSACTION_LIST).First();

            foreach (var transaction in transactions.Descendants(STATEMENT_TRANSACTION).ToList())
            {
                var trans = new BankStatementTransaction();
                trans.LinkTypeId = 1;

                trans.Date = DateTime.ParseExact(transaction.Element(TRANSACTION_DATE).Value, new[] { "yyyyMMdd", "yyyy-MM-dd", "yyyyMMddHHmmss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);

                trans.InclusiveAmount = Convert.ToDecimal(transaction.Element(TRANSACTION_AMOUNT).Value, CultureInfo.InvariantCulture);

                trans.TransactionId = transaction.Element(TRANSACTION_ID).Value;

                // The raw DTPOSTED text, not the parsed date, is both the prefix and the key given
                // to GetNextSequenceNumberForDate, so a fourteen-digit timestamp yields a
                // fourteen-digit prefix.
                trans.DocumentNumber = String.Format("{0}-{1}", transaction.Element(TRANSACTION_DATE).Value, GetNextSequenceNumberForDate(transaction.Element(TRANSACTION_DATE).Value));

                trans.Description = transaction.Element(TRANSACTION_MEMO) != null ? transaction.Element(TRANSACTION_MEMO).Value : (transaction.Element(TRANSACTION_NAME) != null ? transaction.Element(TRANSACTION_NAME).Value : string.Empty);

                trans.Reference = trans.DocumentNumber;

                // Replaces the bare FITID read above, e.g. FITID 42 on account 1001 becomes the
                // eight yyyyMMdd digits followed by 421001.
                trans.TransactionId = String.Format("{0}{1}{2}", trans.Date.ToString("yyyyMMdd"), trans.TransactionId, bankStatement.AccountId);

                trans.OriginalDocumentNumber = trans.DocumentNumber;

                trans.PaymentReceipt = trans.InclusiveAmount >= 0 ? "Receipt" : "Payment";

                bankStatement.Transactions.Add(trans);

                // The fee row is added right after its parent, so the two stay next to each other
                // in Transactions.
                if (transaction.Element(TRANSACTION_FEE) != null)
                {
                    trans = new BankStatementTransaction();
                    trans.LinkTypeId = 1;

                    trans.Date = DateTime.ParseExact(transaction.Element(TRANSACTION_DATE).Value, new[] { "yyyyMMdd", "yyyy-MM-dd", "yyyyMMddHHmmss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);

                    trans.InclusiveAmount = Convert.ToDecimal(transaction.Element(TRANSACTION_FEE).Value, CultureInfo.InvariantCulture);

                    trans.TransactionId = transaction.Element(TRANSACTION_ID).Value;

                    trans.DocumentNumber = String.Format("{0}-{1}", transaction.Element(TRANSACTION_DATE).Value, GetNextSequenceNumberForDate(transaction.Element(TRANSACTION_DATE).Value));

                    // Same MEMO-then-NAME choice as the parent with "Fee for " prefixed; with
                    // neither present the description is empty, without the prefix.
                    trans.Description = transaction.Element(TRANSACTION_MEMO) != null ? "Fee for " + transaction.Element(TRANSACTION_MEMO).Value : (transaction.Element(TRANSACTION_NAME) != null ? "Fee for " + transaction.Element(TRANSACTION_NAME).Value : string.Empty);

                    trans.Reference = trans.DocumentNumber;

                    // Built from the same date, FITID and account as the parent, so the fee row
                    // carries an identical TransactionId.
                    trans.TransactionId = String.Format("{0}{1}{2}", trans.Date.ToString("yyyyMMdd"), trans.TransactionId, bankStatement.AccountId);

                    trans.OriginalDocumentNumber = trans.DocumentNumber;

                    trans.PaymentReceipt = trans.InclusiveAmount >= 0 ? "Receipt" : "Payment";

                    bankStatement.Transactions.Add(trans);
                }
            }

            return bankStatement;
        }
    }
}
