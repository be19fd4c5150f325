// Does the host program's part and no more: finds the importers through MEF, shows their formats,
// and imports a file with the format chosen by its title.
// Usage: Host                                   lists the importers and their formats
//        Host <format title> <file> [service key]   imports the file (the key goes to the Netcash importers)
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Quanefen.Pastel.Common.Importing.BankStatements;

var container = new CompositionContainer(new AssemblyCatalog(typeof(IBankStatementImportProvider).Assembly));
var importers = container.GetExportedValues<IBankStatementImportProvider>().ToList();

if (args.Length < 2)
{
    foreach (var importer in importers)
    {
        Console.WriteLine("{0} ({1})", importer.Title, string.Join(",", importer.SupportedFileTypeExtensions));
        foreach (var f in importer.Formats)
            Console.WriteLine("    {0}", f.Title);
    }
    return;
}

var format = importers.SelectMany(i => i.Formats).First(f => f.Title == args[0]);
if (args.Length > 2)
    format.Provider.GetType().GetMethod("Set")?.Invoke(format.Provider, new object[] { args[2] });

var statement = format.Provider.GetBankStatement(args[1], format);
Console.WriteLine("Bank: {0}  Account: {1}", statement.BankName, statement.AccountId);
foreach (var t in statement.Transactions)
    Console.WriteLine("{0:yyyy-MM-dd}  {1,-40} {2,12:0.00}  {3,-8} {4}", t.Date, t.Description, t.InclusiveAmount, t.PaymentReceipt, t.Reference);
