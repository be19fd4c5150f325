/*
 * Drives the Netcash feeds importer against the stub NIF service. Each test gets a fresh company
 * database, builds day files under a new service key, sets that key on the shared provider and
 * imports without a file name. The tests check which days are fetched, which lines become
 * transactions, how accounts are read, and what is stored afterwards.
 */
using System;
using System.Linq;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds;
using Sage.Pastel.Persistence;
using Xunit;

namespace Quanefen.Pastel.Importers.Tests
{
    public class NetcashFeedTests : IClassFixture<NetcashService>
    {
        private readonly NetcashService service;

        public NetcashFeedTests(NetcashService service)
        {
            this.service = service;
            NetcashService.UseNewCompanyDatabase();
        }

        /// <summary>
        /// Counts back from today: Day(1, ...) names yesterday's yyyyMMdd.txt file and starts each
        /// line with yesterday as yyyy/MM/dd followed by a tab.
        /// </summary>
        private static (string File, string[] Lines) Day(int daysAgo, params string[] lines)
        {
            var date = DateTime.Today.AddDays(-daysAgo);
            return (date.ToString("yyyyMMdd") + ".txt", lines.Select(l => date.ToString("yyyy/MM/dd") + "\t" + l).ToArray());
        }

        private static BankStatement Import(string serviceKey)
        {
            var format = Importers.Format("(Netcash Feeds)");
            ((AutoSagePayFeedsImporter)format.Provider).Set(serviceKey);
            // The feed importer reads no file; the path is null, and the lines come from the
            // service for the key set just before.
            return format.Provider.GetBankStatement(null, format);
        }

        [Fact]
        public void FeedGivesTheTransactionsOfEveryDaySinceTheLastImport()
        {
            // Days 91 and 90 back bound the first fetch, and only the day-90 line is expected. The
            // OBL and CBL balance lines and the NO GL EFFECT line produce no transaction.
            var key = service.ServiceKey(
                ("types.txt", new[] { "2026/01/01\tDDC\t0\tDebit order collection\t0\t+\t\t\t\t\tSales", "2026/01/01\tFEE\t0\tService fee\t0\t-\t\t\t\t\tBank charges" }),
                Day(91, "DDC\t1\tToo old\t1.00\t+"),
                Day(90, "DDC\t2\tOldest fetched\t2.00\t+"),
                Day(1, "OBL\t3\tOpening balance\t500.00\t+",
                    "DDC\t4\tDebit order collection\t150.00\t+\t\tC_CUST01\t\t\tSales",
                    "FEE\t5\tService fee\t12.50\t-\t\tREF\tACC1\t\tBank charges",
                    "DDC\t6\tNot booked\t9.00\t+\t\t\t\t\tNO GL EFFECT",
                    "DDC\t7\tNew layout\t20.00\t+\t\tACC9\tC_CUST9\t2.2.0.1\tSales",
                    "DDC\t8\tOld layout\t30.00\t+\t\tACC9\tC_CUST9\t2.1.0.0\tSales",
                    "CBL\t9\tClosing balance\t637.50\t+"));

            var transactions = Import(key).Transactions.Cast<SageBankStatementTransaction>().ToList();

            Assert.Equal(new[] { "Oldest fetched", "Debit order collection", "Service fee", "New layout", "Old layout" }, transactions.Select(t => t.Description));
            Assert.Equal(new[] { 2.00m, 150.00m, -12.50m, 20.00m, 30.00m }, transactions.Select(t => t.InclusiveAmount));
            Assert.Equal("Payment", transactions[2].PaymentReceipt);
            Assert.Equal(new[] { "G", "C", "C", "C", "C" }, transactions.Select(t => t.GCS));
            Assert.Equal(new[] { "", "CUST01", "ACC1", "CUST9", "C_CUST9" }, transactions.Select(t => t.Account));
            Assert.Equal(new[] { "DDC", "FEE" }, new VistaDBHelper().GetSagePayTransactionTypes().Select(t => t.Item1).OrderBy(t => t));
            // The stored last import date is yesterday, the latest day fetched, so an import
            // straight after returns nothing.
            Assert.Equal(DateTime.Today.AddDays(-1), new VistaDBHelper().GetLastStatementImportDate(key));
            Assert.Empty(Import(key).Transactions);
        }

        [Fact]
        public void DayWhoseFileIsNotReadyIsFetchedAtTheNextImport()
        {
            // Yesterday's file holds only FILE NOT READY, so the first import yields just the day
            // before. After the real file is written, the second import fetches yesterday alone.
            var notReady = (DateTime.Today.AddDays(-1).ToString("yyyyMMdd") + ".txt", new[] { "FILE NOT READY" });
            var key = service.ServiceKey(Day(2, "DDC\t1\tFirst day\t10.00\t+"), notReady);

            Assert.Equal(new[] { "First day" }, Import(key).Transactions.Select(t => t.Description));
            service.Write(key, Day(1, "DDC\t2\tSecond day\t20.00\t+"));
            Assert.Equal(new[] { "Second day" }, Import(key).Transactions.Select(t => t.Description));
        }

        [Fact]
        public void UnknownServiceKeyEndsInAuthenticationFailure()
        {
            // The stub answers 100 for a key with no folder, and the importer turns that into a
            // service-defined SagePayStatementException.
            var error = Assert.Throws<SagePayStatementException>(() => Import("no-such-key"));

            Assert.StartsWith("An error has occurred and no transactions have been fetched. Authentication failure.", error.Message);
            Assert.True(error.IsServiceDefinedError);
        }
    }
}
