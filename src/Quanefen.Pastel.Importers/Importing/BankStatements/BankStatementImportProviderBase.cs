/*
 * Base class for import providers. Subclasses supply the title, description, id, extensions and
 * the parsing, and may fill the protected formats list with their stock formats.
 */
using System;
using System.Collections.Generic;

namespace Quanefen.Pastel.Common.Importing.BankStatements
{
    public abstract class BankStatementImportProviderBase : IBankStatementImportProvider
    {
        protected List<BankStatementFormat> formats = new List<BankStatementFormat>();

        public abstract string Title { get; }

        public abstract string Description { get; }

        public abstract Guid ProviderId { get; }

        public abstract List<string> SupportedFileTypeExtensions { get; }

        /// <summary>
        /// The stock formats; a provider without any offers one plain format of its own.
        /// </summary>
        public List<BankStatementFormat> Formats
        {
            get
            {
                // This runs on the first read while the list is empty. A provider with no stock
                // formats therefore gets one format titled with its own title, sharing its
                // extension list object, and later reads return that same format.
                if (formats.Count == 0)
                    formats.Add(new BankStatementFormat(this) { Title = Title, SupportedFileTypeExtensions = SupportedFileTypeExtensions });
                return formats;
            }
        }

        public BankStatementFormat DefaultFormat
        {
            // This cannot fail on an empty list, because Formats has just ensured there is at
            // least one entry.
            get { return Formats[0]; }
        }

        public abstract BankStatement GetBankStatement(string fullFileName, BankStatementFormat format);
    }
}
