/*
 * Runs the Maybank CSV parser directly on in-memory content with the salted-hash check turned on.
 * A file whose last line is the correct hash is read; a changed or unhashed file is refused with a
 * fixed message.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.CSV.Parsers;
using Xunit;

namespace Quanefen.Pastel.Importers.Tests
{
    public class MaybankCsvTests
    {
        private const string Salt = "maybank-salt";

        /// <summary>
        /// Amounts are in cents and the sign comes from the Symbol column: 12345 with CR is
        /// expected as a 123.45 receipt, and 250 with DR as a -2.50 payment.
        /// </summary>
        private const string Body = "Date,Description,Amount,Code,Symbol\n" +
            "01/12/2026,Payment from ACME Corporation Ltd,12345,6610,CR\n" +
            "02/12/2026,Service charge,250,1000,DR";

        private static CsvMaybankParser Parser()
        {
            var parameters = new BankStatementParameters { HasColumnHeaders = true, UsesHash = true, DateFormats = new[] { "dd/MM/yyyy" } };
            parameters.HashSettings.Salt = Salt;
            parameters.Fields["Date"].Position = 0;
            parameters.Fields["Description"].Position = 1;
            // The amount column is mapped to Debit only; no Credit position is set, yet both signs
            // come out.
            parameters.Fields["Debit"].Position = 2;
            parameters.Fields["Code"].Position = 3;
            parameters.Fields["Symbol"].Position = 4;
            return new CsvMaybankParser(parameters);
        }

        // The file's last line: the MD5 of its content with the salt at the end.
        private static string Hash(string content)
        {
            // The salt goes after the content, matching SaltLocation.End.
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(content + Salt)));
        }

        [Fact]
        public void HashedStatementReadsCentsSymbolAndReference()
        {
            // The appended hash is lowercased here, so the test expects lowercase hex to match.
            var statement = Parser().ParseContent(Body + "\n" + Hash(Body).ToLower());

            Assert.Equal(new[] { 123.45m, -2.50m }, statement.Transactions.Select(t => t.InclusiveAmount));
            Assert.Equal(new[] { "Receipt", "Payment" }, statement.Transactions.Select(t => t.PaymentReceipt));
            // The first reference is the description cut to 20 characters ("Payment from ACME
            // Co"). The second falls back to the yyyyMMdd-N document number, and its
            // UseTransactionReference is false.
            Assert.Equal(new[] { "Payment from ACME Co", "20261202-1" }, statement.Transactions.Select(t => t.Reference));
            Assert.Equal(new[] { true, false }, statement.Transactions.Select(t => t.UseTransactionReference));
            Assert.Equal(new DateTime(2026, 12, 1), statement.Transactions[0].Date);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TamperedOrUnhashedFileIsRefused(bool withHash)
        {
            // With the hash, the changed amount no longer matches the hash of the untouched body;
            // without it, the last line is not a hash at all. Both must fail the same way.
            var tampered = Body.Replace("12345", "92345") + (withHash ? "\n" + Hash(Body) : "");

            var error = Assert.Throws<Exception>(() => Parser().ParseContent(tampered));
            Assert.Equal("Unable to import file. Content may be tampered with or the file may be corrupt.", error.Message);
        }
    }
}
