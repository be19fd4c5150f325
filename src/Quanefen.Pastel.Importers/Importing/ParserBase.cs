using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Quanefen.Pastel.Common.Importing.BankStatements;

namespace Quanefen.Pastel.Common.Importing
{
    /// <summary>
    /// Keeps one running counter per date for the life of the parser, so a second file read by the
    /// same instance continues the numbering instead of starting again at 1.
    /// </summary>
    public abstract class ParserBase
    {
        private readonly Dictionary<string, int> sequenceNumbers = new Dictionary<string, int>();

        public abstract BankStatement ParseContent(string fileContent);

        /// <summary>
        /// Running number of the transactions of one date (yyyyMMdd), for the "yyyyMMdd-N" document numbers.
        /// </summary>
        protected int GetNextSequenceNumberForDate(string date)
        {
            int sequenceNumber;
            // For a date not seen yet, TryGetValue leaves sequenceNumber at 0, so the first number
            // is 1. For example, "20261202" gives 1 and then 2.
            sequenceNumbers.TryGetValue(date, out sequenceNumber);
            sequenceNumbers[date] = ++sequenceNumber;
            return sequenceNumber;
        }

        /// <summary>
        /// MD5 of the content salted at the start or the end, as 32 hex digits.
        /// </summary>
        protected string ComputeHash(string content, string salt, BankStatementParameters.SaltLocation saltLocation)
        {
            // Only Start puts the salt in front. Every other location appends it.
            string salted = saltLocation == BankStatementParameters.SaltLocation.Start ? salt + content : content + salt;
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(salted)));
        }
    }
}
