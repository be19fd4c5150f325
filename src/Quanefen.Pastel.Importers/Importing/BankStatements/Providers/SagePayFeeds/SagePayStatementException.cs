/*
 * Exception that carries a partly processed BankStatement and a flag saying whether the error was
 * defined by the service.
 */
using System;
using Quanefen.Pastel.Common.Importing.BankStatements;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    public class SagePayStatementException : Exception
    {
        /// <summary>
        /// Store partially processed bank statement that should be processed if
        /// an exception has occurred
        /// </summary>
        public readonly BankStatement Statement;
        public bool IsServiceDefinedError = false;

        public SagePayStatementException(string message, Exception inner)
            : base(message, inner)
        {
            // Without a statement argument this constructor supplies an empty one, so Statement is
            // not null.
            Statement = new BankStatement();
        }

        public SagePayStatementException(string message, Exception inner, BankStatement statement, bool isServiceError = false)
            : base(message, inner)
        {
            Statement = statement;
            IsServiceDefinedError = isServiceError;
        }

        public SagePayStatementException(string message, bool isServiceError)
            : base(message)
        {
            // This constructor leaves Statement null.
            IsServiceDefinedError = isServiceError;
        }
    }
}
