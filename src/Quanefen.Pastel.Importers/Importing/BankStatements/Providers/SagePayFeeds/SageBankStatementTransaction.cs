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

        /// <summary>
        /// Copies every public property of BankStatementTransaction by reflection, so any base
        /// property must have a public setter or this throws.
        /// </summary>
        public SageBankStatementTransaction(BankStatementTransaction transaction)
        {
            foreach (var property in typeof(BankStatementTransaction).GetProperties())
                property.SetValue(this, property.GetValue(transaction));
        }

        public string GCS { get; set; }

        public string Account { get; set; }

        public string Extra1 { get; set; }

        public string Extra2 { get; set; }

        public string Extra3 { get; set; }
    }
}
