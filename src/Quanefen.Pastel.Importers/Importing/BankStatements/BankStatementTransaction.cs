/*
 * One statement transaction: date, description, a signed amount (payments come out negative in the
 * tests), ids and document numbers, a reference with a flag for using it, a Payment or Receipt
 * label, category, type and ledger account.
 */
using System;

namespace Quanefen.Pastel.Common.Importing.BankStatements
{
    public class BankStatementTransaction
    {
        public int LinkTypeId { get; set; }

        public DateTime Date { get; set; }

        public string Description { get; set; }

        public decimal InclusiveAmount { get; set; }

        public string TransactionId { get; set; }

        public string DocumentNumber { get; set; }

        public string OriginalDocumentNumber { get; set; }

        public string Reference { get; set; }

        public bool UseTransactionReference { get; set; }

        public string PaymentReceipt { get; set; }

        public string Category { get; set; }

        public string TransactionType { get; set; }

        public string SagePayLedgerAccount { get; set; }
    }
}
