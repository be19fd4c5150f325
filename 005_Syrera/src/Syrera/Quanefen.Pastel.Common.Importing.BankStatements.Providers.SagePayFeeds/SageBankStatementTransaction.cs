namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    /// <summary>
    /// A Netcash transaction: GCS and Account say where it is allocated (G: general ledger, C: customer).
    /// </summary>
    public class SageBankStatementTransaction : BankStatementTransaction
    {
        public SageBankStatementTransaction()
        {
        }

        public SageBankStatementTransaction(BankStatementTransaction transaction)
        {
            LinkTypeId = transaction.LinkTypeId;
            Date = transaction.Date;
            Description = transaction.Description;
            InclusiveAmount = transaction.InclusiveAmount;
            TransactionId = transaction.TransactionId;
            DocumentNumber = transaction.DocumentNumber;
            OriginalDocumentNumber = transaction.OriginalDocumentNumber;
            Reference = transaction.Reference;
            UseTransactionReference = transaction.UseTransactionReference;
            PaymentReceipt = transaction.PaymentReceipt;
            Category = transaction.Category;
            TransactionType = transaction.TransactionType;
            SagePayLedgerAccount = transaction.SagePayLedgerAccount;
        }

        public string GCS { get; set; }

        public string Account { get; set; }

        public string Extra1 { get; set; }

        public string Extra2 { get; set; }

        public string Extra3 { get; set; }
    }
}
