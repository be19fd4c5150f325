/*
 * Checks the fixed-width text import formats by building lines in memory with the Line helper,
 * then asserting on amounts, signs, descriptions, references and dates, and on the exceptions
 * raised for text in the wrong layout or a path that does not exist.
 */
using System;
using System.IO;
using System.Linq;
using Quanefen.Pastel.Common.Exceptions;
using Xunit;

namespace Quanefen.Pastel.Importers.Tests
{
    public class TextImportTests
    {
        // A fixed-width line of 120 characters with each text at its position.
        private static string Line(params (int Position, string Text)[] fields)
        {
            // Fields are copied in order, so a later one overwrites an earlier one where they
            // overlap, and text running past column 120 makes CopyTo throw.
            var line = new string(' ', 120).ToCharArray();
            foreach (var field in fields)
                field.Text.CopyTo(0, line, field.Position, field.Text.Length);
            return new string(line);
        }

        [Fact]
        public void NedinformReadsSignAtTheEndAndCentsWithoutDecimalPoint()
        {
            // Amount field at 54: 000000001234500 holds cents, 1234500 giving 12345.00; a trailing
            // minus turns 00000000012345- into -123.45, and a value with a point such as 99.95- is
            // taken as written.
            var statement = Importers.ImportUnderCommaDecimalCulture("Nedinform", string.Join("\r\n",
                Line((0, "NEDINFORM"), (16, "20261201"), (24, "Salary ACME"), (54, "000000001234500")),
                Line((16, "20261201"), (24, "Debit order"), (54, "00000000012345-")),
                Line((16, "20261202"), (24, "Card purchase"), (54, "         99.95-"))));

            Assert.Equal(new[] { 12345.00m, -123.45m, -99.95m }, statement.Transactions.Select(t => t.InclusiveAmount));
            Assert.Equal(new[] { "Receipt", "Payment", "Payment" }, statement.Transactions.Select(t => t.PaymentReceipt));
            Assert.Equal(new[] { "Salary ACME", "Debit order", "Card purchase" }, statement.Transactions.Select(t => t.Description));
            // References count per date: two on 20261201 give -1 and -2, then 20261202 restarts at
            // -1.
            Assert.Equal(new[] { "20261201-1", "20261201-2", "20261202-1" }, statement.Transactions.Select(t => t.Reference));
            Assert.Equal(new DateTime(2026, 12, 2), statement.Transactions[2].Date);
        }

        [Fact]
        public void StandardBankCatsSkipsHeaderAndIgnoredCategoriesAndJoinsDescriptionColumns()
        {
            // The two title lines are skipped, the OPEN and lowercase close rows are left out, and
            // the descriptions at 45 and 78 are joined with one space.
            var statement = Importers.Import("Standard Bank - Cats", string.Join("\r\n",
                "STANDARD BANK CATS", "ACCOUNT 012345678",
                Line((8, "20261130"), (18, "OPEN"), (26, "          5000.00"), (45, "Opening balance")),
                Line((8, "20261201"), (18, "TRANS"), (26, "          250.00-"), (45, "PAYMENT TO"), (78, "MUNICIPALITY REF 123")),
                Line((8, "20261202"), (18, "close"), (26, "          4750.00")),
                // The last line ends where its second description column ends.
                Line((8, "20261203"), (18, "TRANS"), (26, "          100.00-"), (45, "DEBIT ORDER"), (78, "INSURANCE PREMIUM POLICY NUMBER 000042")).Substring(0, 116)));

            Assert.Equal(new[] { "PAYMENT TO MUNICIPALITY REF 123", "DEBIT ORDER INSURANCE PREMIUM POLICY NUMBER 000042" }, statement.Transactions.Select(t => t.Description));
            var transaction = statement.Transactions[0];
            Assert.Equal(-250.00m, transaction.InclusiveAmount);
            Assert.Equal("TRANS", transaction.Category);
            Assert.Equal(new DateTime(2026, 12, 1), transaction.Date);
        }

        [Fact]
        public void WrongOrMissingFileEndsInTheImportersException()
        {
            // Text not in the Nedinform layout raises the importers' own exception, while a
            // missing path raises FileNotFoundException from the provider with its own message.
            var error = Assert.Throws<InvalidFileFormatImportException>(() => Importers.Import("Nedinform", "not a statement"));
            Assert.Equal("File format is invalid", error.Message);

            var format = Importers.Format("Nedinform");
            var missing = Assert.Throws<FileNotFoundException>(() => format.Provider.GetBankStatement("/no/such/statement.txt", format));
            Assert.Equal("CSV File not found.", missing.Message);
        }
    }
}
