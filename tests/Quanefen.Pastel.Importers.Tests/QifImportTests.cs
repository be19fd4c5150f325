/*
 * Checks that the generic QIF format reads bank-type records into dated, signed transactions and
 * refuses text that lacks the type header.
 */
using System;
using System.Linq;
using Quanefen.Pastel.Common.Exceptions;
using Xunit;

namespace Quanefen.Pastel.Importers.Tests
{
    public class QifImportTests
    {
        [Fact]
        public void QifStatement()
        {
            // Records end with ^; D is a day-first date, T the signed amount, and P or M the
            // description, since Salary comes only from M.
            var statement = Importers.Import("QIF (Generic)",
                "!Type:Bank\r\nD25/12/2026\r\nT-10.50\r\nPGroceries\r\n^\r\nD26/12/2026\r\nT200.00\r\nMSalary\r\n^\r\nD27/12/2026\r\nT-5.00\r\nPCoffee\r\n^\r\n");

            Assert.Equal(new[] { new DateTime(2026, 12, 25), new DateTime(2026, 12, 26), new DateTime(2026, 12, 27) }, statement.Transactions.Select(t => t.Date));
            Assert.Equal(new[] { "Groceries", "Salary", "Coffee" }, statement.Transactions.Select(t => t.Description));
            Assert.Equal(new[] { -10.50m, 200.00m, -5.00m }, statement.Transactions.Select(t => t.InclusiveAmount));
            Assert.Equal(new[] { "Payment", "Receipt", "Payment" }, statement.Transactions.Select(t => t.PaymentReceipt));
            // The reference is the date as yyyyMMdd plus a counter, 20261225-1 for the first
            // record.
            Assert.Equal("20261225-1", statement.Transactions[0].Reference);
        }

        [Fact]
        public void FileWithoutTypeHeaderIsRefused()
        {
            var error = Assert.Throws<InvalidFileFormatImportException>(() => Importers.Import("QIF (Generic)", "D25/12/2026\r\nT-10.50\r\n^\r\n"));
            Assert.Equal("Invalid QIF file format.", error.Message);
        }
    }
}
