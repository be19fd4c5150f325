/*
 * Checks that the OFX/OFC import formats read OFX 2 XML, OFX 1 SGML and OFC statements into a
 * statement whose transactions are sorted by date. Each test builds the file text in memory, hands
 * it to the shared Importers helper under a format name, and asserts on bank name, account,
 * transaction order, amounts, descriptions and generated numbers. The comma-decimal helper is used
 * where amounts are written with a point, so those values must parse the same whatever the current
 * culture.
 */
using System;
using System.Linq;
using Quanefen.Pastel.Common.Exceptions;
using Quanefen.Pastel.Common.Importing.BankStatements.Enum;
using Xunit;

namespace Quanefen.Pastel.Importers.Tests
{
    public class OfxImportTests
    {
        /// <summary>
        /// Prefix for every XML test file; the refusal test below shows that content lacking an OFX
        /// header is rejected.
        /// </summary>
        private const string XmlHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<?OFX OFXHEADER=\"200\" VERSION=\"211\" SECURITY=\"NONE\" OLDFILEUID=\"NONE\" NEWFILEUID=\"NONE\"?>\r\n";

        /// <summary>
        /// Key:value header of the SGML flavour, ended by a blank line before the first tag.
        /// </summary>
        private const string SgmlHeader = "OFXHEADER:100\r\nDATA:OFXSGML\r\nVERSION:102\r\nSECURITY:NONE\r\n\r\n";

        /// <summary>
        /// Wraps transaction elements in one fixed checking account so each test varies only its
        /// transactions.
        /// </summary>
        private static string Xml(string transactions)
        {
            // The text after the closing OFX tag is left in, so the import has to tolerate
            // trailing content.
            return XmlHeader + "<OFX><BANKMSGSRSV1><STMTTRNRS><STMTRS><CURDEF>ZAR</CURDEF>" +
                "<BANKACCTFROM><BANKID>FNB</BANKID><ACCTID>62000000001</ACCTID><ACCTTYPE>CHECKING</ACCTTYPE></BANKACCTFROM>" +
                "<BANKTRANLIST>" + transactions + "</BANKTRANLIST></STMTRS></STMTTRNRS></BANKMSGSRSV1></OFX>\r\nSIGNATURE";
        }

        [Fact]
        public void Ofx2XmlStatementComesBackInAscendingDateOrder()
        {
            // The transactions are given newest first and the asserts expect them reversed; MEMO
            // is taken over NAME when both exist, giving Groceries rather than Shop.
            var statement = Importers.ImportUnderCommaDecimalCulture("FNB Business Banking (OFX)", Xml(
                "<STMTTRN><TRNTYPE>DEBIT</TRNTYPE><DTPOSTED>20261202143000</DTPOSTED><TRNAMT>-50.00</TRNAMT><FITID>2</FITID><NAME>Shop</NAME><MEMO>Groceries</MEMO></STMTTRN>" +
                "<STMTTRN><TRNTYPE>CREDIT</TRNTYPE><DTPOSTED>20261201</DTPOSTED><TRNAMT>1000.00</TRNAMT><FITID>1</FITID><NAME>Salary</NAME></STMTTRN>"));

            Assert.Equal("FNB", statement.BankName);
            Assert.Equal("62000000001", statement.AccountId);
            Assert.Equal(new[] { "Salary", "Groceries" }, statement.Transactions.Select(t => t.Description));
            Assert.Equal(new[] { 1000.00m, -50.00m }, statement.Transactions.Select(t => t.InclusiveAmount));
            Assert.Equal(new[] { "Receipt", "Payment" }, statement.Transactions.Select(t => t.PaymentReceipt));
            // The document number is the DTPOSTED text plus a counter, so the first transaction
            // posted as 20261201 becomes 20261201-1.
            Assert.Equal("20261201-1", statement.Transactions[0].DocumentNumber);
            // The expected id equals the date 20261202, the FITID 2 and the account 62000000001
            // run together.
            Assert.Equal("20261202262000000001", statement.Transactions[1].TransactionId);
            // The time part 143000 of DTPOSTED must survive as 14:30, not be dropped to midnight.
            Assert.Equal(new DateTime(2026, 12, 2, 14, 30, 0), statement.Transactions[1].Date);
        }

        [Fact]
        public void Ofx1SgmlStatementWithAccountType()
        {
            // SGML leaves elements unclosed, so each value runs up to the next tag; the lowercase
            // savings must still map to the enum value.
            var statement = Importers.ImportUnderCommaDecimalCulture("ABSA Internet Banking", SgmlHeader +
                "<OFX><BANKMSGSRSV1><STMTTRNRS><STMTRS><BANKACCTFROM><BANKID>ABSA<ACCTID>4050000001<ACCTTYPE>savings</BANKACCTFROM>\r\n" +
                "<BANKTRANLIST><STMTTRN><TRNTYPE>CREDIT<DTPOSTED>20261201<TRNAMT>100.00<FITID>1<NAME>Interest</STMTTRN>\r\n" +
                "<STMTTRN><TRNTYPE>DEBIT<DTPOSTED>20261203150000<TRNAMT>-20.00<FITID>2<NAME>Transfer<MEMO>Transfer to savings</STMTTRN></BANKTRANLIST></STMTRS></STMTTRNRS></BANKMSGSRSV1></OFX>");

            Assert.Equal("ABSA", statement.BankName);
            Assert.Equal("4050000001", statement.AccountId);
            Assert.Equal(BankAccountType.SAVINGS, statement.AccountType);
            Assert.Equal(new[] { "Interest", "Transfer to savings" }, statement.Transactions.Select(t => t.Description));
            Assert.Equal(new[] { 100.00m, -20.00m }, statement.Transactions.Select(t => t.InclusiveAmount));
            Assert.Equal(new DateTime(2026, 12, 3, 15, 0, 0), statement.Transactions[1].Date);
        }

        [Fact]
        public void OfcStatement()
        {
            // OFC has no header block and is read under the current culture rather than the
            // comma-decimal one.
            var statement = Importers.Import("Nedbank", "<OFC><ACCTSTMT><ACCTFROM><BANKID>NEDBANK<ACCTID>1234567<ACCTTYPE>CHECKING</ACCTFROM>\r\n" +
                "<STMTRS><STMTTRN><TRNTYPE>DEBIT<DTPOSTED>20261203<TRNAMT>-20.00<FITID>7<NAME>Cash withdrawal</STMTTRN></STMTRS></ACCTSTMT></OFC>");

            Assert.Equal("1234567", statement.AccountId);
            Assert.Equal(BankAccountType.CHECKING, statement.AccountType);
            var transaction = Assert.Single(statement.Transactions);
            Assert.Equal("Cash withdrawal", transaction.Description);
            Assert.Equal(-20.00m, transaction.InclusiveAmount);
        }

        [Fact]
        public void MercantileFeeBecomesItsOwnTransactionInBothForms()
        {
            // The FEE element of the first transaction must yield a separate transaction placed
            // straight after its parent.
            var xml = Importers.ImportUnderCommaDecimalCulture("Mercantile Bank", Xml(
                "<STMTTRN><TRNTYPE>DEBIT</TRNTYPE><DTPOSTED>20261201160000</DTPOSTED><TRNAMT>-300.00</TRNAMT><FITID>1</FITID><MEMO>Transfer</MEMO><FEE>-4.50</FEE></STMTTRN>" +
                "<STMTTRN><TRNTYPE>CREDIT</TRNTYPE><DTPOSTED>20261202</DTPOSTED><TRNAMT>80.00</TRNAMT><FITID>2</FITID><MEMO>Refund</MEMO></STMTTRN>"));
            var sgml = Importers.ImportUnderCommaDecimalCulture("Mercantile Bank", SgmlHeader +
                "<OFX><BANKACCTFROM><BANKID>MERC<ACCTID>9000001<ACCTTYPE>CHECKING</BANKACCTFROM><BANKTRANLIST>\r\n" +
                "<STMTTRN><TRNTYPE>CREDIT<DTPOSTED>20261130<TRNAMT>80.00<FITID>0<NAME>Refund</STMTTRN>\r\n" +
                "<STMTTRN><TRNTYPE>DEBIT<DTPOSTED>20261201<TRNAMT>-300.00<FITID>1<MEMO>Transfer<FEE>-4.50</STMTTRN></BANKTRANLIST></OFX>");

            Assert.Equal(new[] { "Transfer", "Fee for Transfer", "Refund" }, xml.Transactions.Select(t => t.Description));
            Assert.Equal(new[] { -300.00m, -4.50m, 80.00m }, xml.Transactions.Select(t => t.InclusiveAmount));
            // The fee shares its parent's DTPOSTED text and takes the next counter, 2; the counter
            // starts again at 1 for a different date text.
            Assert.Equal(new[] { "20261201160000-1", "20261201160000-2", "20261202-1" }, xml.Transactions.Select(t => t.DocumentNumber));
            // In SGML the 30 November refund sorts ahead of the transfer, and the fee still stays
            // right after its parent.
            Assert.Equal(new[] { "Refund", "Transfer", "Fee for Transfer" }, sgml.Transactions.Select(t => t.Description));
            Assert.Equal(new[] { 80.00m, -300.00m, -4.50m }, sgml.Transactions.Select(t => t.InclusiveAmount));
        }

        [Fact]
        public void FileWithoutOfxHeaderIsRefused()
        {
            // CSV text carries no OFX or OFC marker, so the import must stop with the format
            // exception and this exact message.
            var error = Assert.Throws<InvalidFileFormatImportException>(() => Importers.Import("Nedbank", "Date,Amount\r\n2026/12/01,10.00"));
            Assert.Equal("Invalid OFX/OFC file format.", error.Message);
        }
    }
}
