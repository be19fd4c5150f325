/*
 * One imported statement: bank name, account id, an optional OFX account type, and a transaction
 * list that exists empty from construction.
 */
using System.Collections.Generic;
using Quanefen.Pastel.Common.Importing.BankStatements.Enum;

namespace Quanefen.Pastel.Common.Importing.BankStatements
{
    public class BankStatement
    {
        public string BankName { get; set; }

        public string AccountId { get; set; }

        public BankAccountType? AccountType { get; set; }

        public List<BankStatementTransaction> Transactions { get; } = new List<BankStatementTransaction>();
    }
}
