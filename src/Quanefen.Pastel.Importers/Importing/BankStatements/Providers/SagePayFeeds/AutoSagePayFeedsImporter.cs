/*
 * Supplies bank statements fetched from the Netcash web service instead of read from a file. It is
 * exported through MEF as an import provider. Instances are built either by the parameterless
 * constructor, which registers one ZA format titled with Title, or by the key-taking constructor,
 * which stores the key and creates a logger but registers no formats. Both GetBankStatement
 * overloads build an AutoSagePayFeedsParser from the stored service key and return the statement
 * it assembles, and the override ignores its file name and format arguments.
 */
using Quanefen.Pastel.Common.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    [Export(typeof(IBankStatementImportProvider))]
    public sealed class AutoSagePayFeedsImporter : BankStatementImportProviderBase
    {
        private string serviceKey;
        private readonly ILogger logger;
        private readonly string title = "(Netcash Feeds)";
        private readonly string description = "Netcash Feeds Importer";
        private readonly string providerId = "842F8214-0498-4320-BA72-46F35BA6B1E4";

        public override string Title
        {
            get { return title; }
        }

        public override Guid ProviderId
        {
            // The stored text is parsed into a new Guid on every read.
            get { return Guid.Parse(providerId); }
        }

        public override string Description
        {
            get { return description; }
        }

        public AutoSagePayFeedsImporter()
        {
            // Only this constructor fills formats, so an instance made with a service key lists no
            // formats unless this one is also called.
            populateStockFormats();
        }

        public List<string> SupportedCountryCodes()
        {
            return new List<string>() { "ZA" };
        }

        private void populateStockFormats()
        {
            var netcashFeeds = new BankStatementFormat(this);
            netcashFeeds.SupportedCountryCodes.Add("ZA");
            netcashFeeds.Title = Title;
            formats.Add(netcashFeeds);
        }

        public AutoSagePayFeedsImporter(string serviceKey)
        {
            this.serviceKey = serviceKey;
            logger = Logger.Create();
        }

        /// <summary>
        /// An instance built with the parameterless constructor needs Set before
        /// GetBankStatement(), because serviceKey.ToString() requires a non-null key.
        /// </summary>
        public void Set(string serviceKey)
        {
            this.serviceKey = serviceKey;
        }

        public BankStatement GetBankStatement()
        {
            var parser = new AutoSagePayFeedsParser(serviceKey.ToString());
            return parser.GetBankStatements();
        }

        public override BankStatement GetBankStatement(string fullFileName, BankStatementFormat format)
        {
            var parser = new AutoSagePayFeedsParser(serviceKey);

            return parser.GetBankStatements();
        }

        public override List<string> SupportedFileTypeExtensions
        {
            // No real extension is listed: the single entry is the literal text "Not Supported",
            // since data comes from the service rather than a file.
            get { return new List<string> { "Not Supported" }; }
        }
    }
}
