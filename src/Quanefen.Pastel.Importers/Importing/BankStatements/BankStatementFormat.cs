/*
 * One import format: the provider that reads it (fixed at construction), its id and title,
 * supported extensions and country codes, categories to ignore, accepted date formats and an error
 * message.
 */
using System;
using System.Collections.Generic;

namespace Quanefen.Pastel.Common.Importing.BankStatements
{
    public class BankStatementFormat
    {
        public BankStatementFormat(IBankStatementImportProvider provider)
        {
            Provider = provider;
        }

        public IBankStatementImportProvider Provider { get; }

        public Guid FormatId { get; set; }

        public string Title { get; set; }

        public List<string> SupportedFileTypeExtensions { get; set; } = new List<string>();

        public List<string> SupportedCountryCodes { get; } = new List<string>();

        public List<string> IgnoredCategories { get; } = new List<string>();

        public string[] DateFormats { get; set; }

        public string FormatErrorMessage { get; set; }
    }
}
