/*
 * Exercises the feed classes directly instead of through Importers: the CSV parser for date,
 * description, amount lines, the database class that keeps feeds with their transactions and
 * import dates, and the settings class that keeps the last import date between instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds;
using Xunit;

namespace Quanefen.Pastel.Importers.Tests
{
    public class SagePayFeedsTests
    {
        [Fact]
        public void CsvParserReadsDateDescriptionAmountTriples()
        {
            const string content = "2026/12/01,Deposit,100.50\r\n2026/12/02,Bank fee,-5.00\r\n";
            // The constructor takes the date pattern; the second parse shows bare line feeds split
            // lines as well as CRLF.
            var statement = new CsvParser("yyyy/MM/dd").ParseContent(content);

            Assert.Equal(new[] { new DateTime(2026, 12, 1), new DateTime(2026, 12, 2) }, statement.Transactions.Select(t => t.Date));
            Assert.Equal(new[] { "Deposit", "Bank fee" }, statement.Transactions.Select(t => t.Description));
            Assert.Equal(new[] { 100.50m, -5.00m }, statement.Transactions.Select(t => t.InclusiveAmount));
            Assert.Equal(new[] { "Receipt", "Payment" }, statement.Transactions.Select(t => t.PaymentReceipt));
            var lineFeedOnly = new CsvParser("yyyy/MM/dd").ParseContent(content.Replace("\r\n", "\n"));
            Assert.Equal(new[] { 100.50m, -5.00m }, lineFeedOnly.Transactions.Select(t => t.InclusiveAmount));
        }

        [Fact]
        public void SagePayDBKeepsFeedsTheirTransactionsAndLastImportDates()
        {
            // A new temporary path is set before the database object is built, and the first
            // assert then expects no recent import.
            Environment.SetEnvironmentVariable("SAGE_CS_DB", Path.Combine(Directory.CreateTempSubdirectory().FullName, "cloudservices.db"));
            var database = new SagePayDB(Guid.NewGuid().ToString());
            // With no feed saved yet, the last import date lies more than 99 days back.
            Assert.True(database.GetLastImportDate() < DateTime.Now.AddDays(-99));

            // Of the three dates, the asserts show the second is read back as the last import date
            // and the third as the last statement date; the returned id ties the transactions to
            // this feed.
            var feedId = database.SaveFeed(new DateTime(2026, 12, 2, 8, 0, 0), new DateTime(2026, 12, 2, 8, 5, 0), new DateTime(2026, 12, 1));
            database.SaveFeedTransaction(new List<SageBankStatementTransaction>
            {
                new SageBankStatementTransaction { Date = new DateTime(2026, 12, 1), Description = "Debit order", InclusiveAmount = 150.25m }
            }, feedId);

            var transaction = Assert.Single(database.GetUnprocessedTransactions());
            Assert.Equal("Debit order", transaction.Description);
            Assert.Equal(150.25m, transaction.InclusiveAmount);
            Assert.Equal(new DateTime(2026, 12, 2, 8, 5, 0), database.GetLastImportDate());
            Assert.Equal(new DateTime(2026, 12, 1), database.GetLastStatementImportDate());
            // A database object built with a different GUID sees none of these transactions.
            Assert.Empty(new SagePayDB(Guid.NewGuid().ToString()).GetUnprocessedTransactions());
        }

        [Fact]
        public void SagePaySettingsKeepsTheLastImportDate()
        {
            // Set on one instance and read on a new one, so the value has to be stored outside the
            // object.
            new SagePaySettings().LastImportDate = new DateTime(2026, 12, 1, 13, 30, 0);

            Assert.Equal(new DateTime(2026, 12, 1, 13, 30, 0), new SagePaySettings().LastImportDate);
        }
    }
}
