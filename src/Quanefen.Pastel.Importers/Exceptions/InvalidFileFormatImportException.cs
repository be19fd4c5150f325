/*
 * Exception type holding only a message and optionally an inner exception; the Netcash tests
 * expect it for a wrongly laid-out file.
 */
using System;

namespace Quanefen.Pastel.Common.Exceptions
{
    public class InvalidFileFormatImportException : Exception
    {
        public InvalidFileFormatImportException(string message)
            : base(message)
        {
        }

        public InvalidFileFormatImportException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
