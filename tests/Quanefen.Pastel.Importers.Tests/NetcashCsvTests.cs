/*
 * Imports Netcash tab-separated statements through the Netcash format's importer, against the
 * shared stub NIF service fixture. The service key is set on the importer before GetBankStatement,
 * and the transaction types served for that key end up stored in the company database.
 */
using System;
using System.Linq;
using Quanefen.Pastel.Common.Exceptions;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds;
using Sage.Pastel.Persistence;
using Xunit;

namespace Quanefen.Pastel.Importers.Tests
{
    public class NetcashCsvTests : IClassFixture<NetcashService>
    {
        /// <summary>
        /// Transaction types in the tab-separated line layout that the stub serves from types.txt.
        /// </summary>
        private static readonly string[] Types =
        {
            "2026/01/01\tDDC\t0\tDebit order collection\t0\t+\t\t\t\t\tSales",
            "2026/01/01\tFEE\t0\tService fee\t0\t-\t\t\t\t\tBank charges"
        };

        private readonly NetcashService service;

        public NetcashCsvTests(NetcashService service)
        {
            this.service = service;
            // Runs before each test, because xUnit builds a new instance of the test class for
            // every test.
            NetcashService.UseNewCompanyDatabase();
        }

        private static CsvImporter Importer(string serviceKey)
        {
            // The cast and Set act on the single provider instance that MEF exported, so the key
            // also applies to the Importers.Import call that follows.
            var importer = (CsvImporter)Importers.Format("Netcash").Provider;
            importer.Set(serviceKey);
            return importer;
        }

        [Fact]
        public void NetcashStatementGivesAllocatedTransactionsAndStoresTheirTypes()
        {
            Importer(service.ServiceKey(("types.txt", Types)));

            // The allocation column decides GCS and Account: C_CUST01 gives C and CUST01, a plain
            // ACC1 still gives C, and the short third line gives G with an empty account and
            // ledger account.
            var statement = Importers.Import("Netcash", string.Join("\r\n",
                "2026/12/01\tDDC\t001\tDebit order collection\t150.00\t+\t\tC_CUST01\t\t\tSales",
                "2026/12/01\tFEE\t002\tService fee\t12.50\t-\t\tREF\tACC1\t\tBank charges",
                "2026/12/02\tFEE\t003\tBatch fee\t3.00\t-"));

            var transactions = statement.Transactions.Cast<SageBankStatementTransaction>().ToList();
            Assert.Equal("Netcash", statement.BankName);
            Assert.Equal(new[] { 150.00m, -12.50m, -3.00m }, transactions.Select(t => t.InclusiveAmount));
            Assert.Equal(new[] { "Receipt", "Payment", "Payment" }, transactions.Select(t => t.PaymentReceipt));
            Assert.Equal(new[] { "C", "C", "G" }, transactions.Select(t => t.GCS));
            Assert.Equal(new[] { "CUST01", "ACC1", "" }, transactions.Select(t => t.Account));
            Assert.Equal(new[] { "Sales", "Bank charges", "" }, transactions.Select(t => t.SagePayLedgerAccount));
            Assert.Equal(new[] { "DDC", "FEE" }, new VistaDBHelper().GetSagePayTransactionTypes().Select(t => t.Item1).OrderBy(t => t));
        }

        [Fact]
        public void DateFormatsGivenToTheImporterAreRead()
        {
            var file = Importers.WriteFile("01-12-2026\tDDC\t001\tDebit order collection\t150.00\t+\t\t\t\t\tSales");

            // This overload takes the file's date format as a string, here dd-MM-yyyy instead of
            // the slash format the other lines use.
            var statement = Importer(service.ServiceKey(("types.txt", Types))).GetBankStatement(file, "dd-MM-yyyy");

            Assert.Equal(new DateTime(2026, 12, 1), Assert.Single(statement.Transactions).Date);
        }

        [Fact]
        public void WrongFileEndsInInvalidFormat()
        {
            // A comma-separated file without the tab layout must fail with a message that starts
            // with the importer's MSG_INVALID_FORMAT text.
            var error = Assert.Throws<InvalidFileFormatImportException>(() => Importers.Import("Netcash", "Date,Amount\r\nyesterday,10"));
            Assert.StartsWith(CsvImporter.MSG_INVALID_FORMAT, error.Message);
        }
    }
}
