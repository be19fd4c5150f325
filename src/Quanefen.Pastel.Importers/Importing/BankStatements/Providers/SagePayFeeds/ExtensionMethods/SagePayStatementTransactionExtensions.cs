/*
 * Turns tab-separated statement lines into SageBankStatementTransaction objects. Both public
 * extension methods run each line through ConvertToBankTransaction and then drop lines typed OBL
 * or CBL. ToBankStatementList also drops lines whose ledger account is "NO GL EFFECT", while the
 * tuple list keeps them. ConvertToBankTransaction signs the amount, picks the two extra values by
 * a version field, and derives GCS and Account from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.ExtensionMethods;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.ExtensionMethods
{
    public static class SagePayExtensionMethods
    {
        public static List<SageBankStatementTransaction> ToBankStatementList(this string[] transactions)
        {
            var result = new List<SageBankStatementTransaction>();

            foreach(var transaction in transactions)
            {
                var bt = ConvertToBankTransaction(transaction);
                if (!((bt.TransactionType == "OBL") || (bt.TransactionType == "CBL")||(bt.SagePayLedgerAccount=="NO GL EFFECT")))
                {
                    result.Add(bt);
                }
            }
            return result;
        }

        public static List<Tuple<string, string, string>> ToTransactionTypeTupleList(this string[] transactions)
        {
            var result = new List<Tuple<string, string, string>>();

            foreach (var transaction in transactions)
            {
                var bt = ConvertToBankTransaction(transaction);
                if (!((bt.TransactionType == "OBL") || (bt.TransactionType == "CBL")))
                {
                    result.Add(new Tuple<string, string, string>(bt.TransactionType, bt.Description,bt.SagePayLedgerAccount));
                }
            }
            return result;
        }

        /// <summary>
        /// Field layout: 0 date, 1 type (first three characters), 2 id part, 3 description, 4
        /// unsigned amount, 5 sign, 7 and 8 extra values ordered by the version in field 9, 10
        /// ledger account. Fewer than six fields throws IndexOutOfRangeException, and a type
        /// shorter than three characters makes Substring throw.
        /// </summary>
        private static SageBankStatementTransaction ConvertToBankTransaction(string transaction)
        {
            var bankTrans = new SageBankStatementTransaction();

            // Fixing the decimal separator to "." keeps amount parsing independent of the machine
            // culture; DateTime.Parse on field 0 still uses the current culture.
            System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            // StringSplitOptions.None keeps empty fields, so every field stays at its fixed
            // position.
            var arrayTrans = transaction.Split(new string[1] { "\t" }, StringSplitOptions.None);

            bankTrans.Date = DateTime.Parse(arrayTrans[0]);
            bankTrans.Description = arrayTrans[3];
            bankTrans.InclusiveAmount = Decimal.Parse(arrayTrans[4], format);
            bankTrans.TransactionId = string.Format("{0}{1}{2}", bankTrans.Date.ToString("yyyyMMdd"),
                    arrayTrans[2], "");
            
            // A "-" in field 5 negates the amount and marks a payment, e.g. 25.00 becomes -25.00.
            if (arrayTrans[5]=="-")
            {
                bankTrans.PaymentReceipt = "Payment";
                bankTrans.InclusiveAmount = bankTrans.InclusiveAmount * -1;
            }
            else
            {
                bankTrans.PaymentReceipt = "Receipt";
            }
            // Defaults to G with no account, kept unless one of the extra values names an account
            // below.
            bankTrans.GCS = "G";
            bankTrans.Account = "";
            string extra1 = string.Empty;
            string extra2 = string.Empty;
            string extra3 = null;
            bool newVersion = false;
            Version vExtra3ver = null;
            Version vBase = new Version("2.2.0.1");

            if (arrayTrans.Count() >= 10)
            {
                extra3 = arrayTrans[9];
            }

            if (!(string.IsNullOrEmpty(extra3)))
            {
                // TryParse leaves the version null on text that isn't a version, and such lines
                // are then read with the older layout.
                Version.TryParse(extra3, out vExtra3ver);
                if ((vExtra3ver != null) && (vExtra3ver.CompareTo(vBase) >= 0))
                {
                    newVersion = true;
                }
            }


            if (newVersion)
            {
                if (arrayTrans.Count() >= 9)
                {
                    extra1 = arrayTrans[8];
                }

                if (arrayTrans.Count() >= 8)
                {
                    extra2 = arrayTrans[7];
                }
            }
            else
            {
                if (arrayTrans.Count() >= 8)
                {
                    extra1 = arrayTrans[7];
                }

                if (arrayTrans.Count() >= 9)
                {
                    extra2 = arrayTrans[8];
                }
            }

            if (!string.IsNullOrEmpty(extra1))
            {
                bankTrans.Extra1 = extra1;
                // An extra1 such as "C_AB12" (at most eight characters, exactly one underscore)
                // sets GCS to "C" and Account to "AB12".
                if (extra1.Length >= 1 && extra1.Length <= 8 && extra1.StartsWith("C_"))
                {
                    var temp = extra1.Split('_');
                    if (temp.Length == 2)
                    {
                        bankTrans.GCS = temp[0];
                        bankTrans.Account = temp[1];
                    }
                }
            }
            if (!string.IsNullOrEmpty(extra2))
            {
                bankTrans.Extra2 = extra2;
                // extra2 of one to eight characters becomes the account only when extra1 doesn't
                // start with "C_", so extra1 wins when both apply.
                if (extra2.Length >= 1 && extra2.Length <= 8 && !(extra1.StartsWith("C_")))
                {
                    bankTrans.GCS = "C";
                    bankTrans.Account = extra2;
                }
            }
            bankTrans.Extra3 = extra3;
            bankTrans.TransactionType = arrayTrans[1].Substring(0, 3);

            if (arrayTrans.Count() >= 11)
            {
                // Lines with fewer than eleven fields get an empty ledger account, which never
                // matches the "NO GL EFFECT" filter.
                bankTrans.SagePayLedgerAccount = arrayTrans[10];
            }
            else
            {
                bankTrans.SagePayLedgerAccount = "";
            }

            return bankTrans;
        }
    }
}
