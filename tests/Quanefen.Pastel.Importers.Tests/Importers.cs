using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Xunit;

// The Netcash tests share environment settings and the company database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quanefen.Pastel.Importers.Tests
{
    /// <summary>
    /// Does what the host program does: finds the importers through MEF and imports a file with a format.
    /// </summary>
    internal static class Importers
    {
        /// <summary>
        /// This is built once and shared by every test, so a provider set up by one test stays set
        /// up for the next. It only finds importers in the assembly that defines
        /// IBankStatementImportProvider.
        /// </summary>
        public static readonly List<IBankStatementImportProvider> All = new CompositionContainer(
            new AssemblyCatalog(typeof(IBankStatementImportProvider).Assembly)).GetExportedValues<IBankStatementImportProvider>().ToList();

        public static BankStatementFormat Format(string title)
        {
            // Throws when no format has this title. If two formats share a title, the first
            // importer's format wins.
            return All.SelectMany(i => i.Formats).First(f => f.Title == title);
        }

        public static BankStatement Import(string formatTitle, string content)
        {
            var format = Format(formatTitle);
            return format.Provider.GetBankStatement(WriteFile(content), format);
        }

        /// <summary>
        /// Imports as a host set to South Africa's culture does: it writes decimals with a comma.
        /// </summary>
        public static BankStatement ImportUnderCommaDecimalCulture(string formatTitle, string content)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-ZA");
            try
            {
                return Import(formatTitle, content);
            }
            finally
            {
                // Restored in finally so that a failing import can't leave en-ZA on the thread for
                // later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        public static string WriteFile(string content)
        {
            // Each call gets its own temp folder, so files never collide even though every file is
            // named "statement".
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "statement");
            File.WriteAllText(file, content);
            return file;
        }
    }
}
