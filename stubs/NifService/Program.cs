// Stand-in for the Netcash NIF web service (niws_NIF.svc), a server that can't be had here.
// It serves SOAP 1.1 on the address it is given (a loopback one), with only the four operations
// the importers call, answering from a data folder laid out as:
//   <data folder>/<service key>/yyyyMMdd.txt   the statement lines of that day
//   <data folder>/<service key>/types.txt      the transaction types
// Lines are tab-separated as Netcash sends them; they are served joined with CR LF.
// Start: dotnet run --project stubs/NifService -- <data folder> [url, default http://127.0.0.1:5080]
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace NifService
{
    public static class NifServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Contract = "http://tempuri.org/";
        private static readonly string[] Operations = { "RequestMerchantStatement", "RetrieveMerchantStatement", "RequestTransactionTypes", "RetrieveTransactionTypes" };

        public static void Main(string[] args)
        {
            Build(args[0], args.Length > 1 ? args[1] : "http://127.0.0.1:5080").Run();
        }

        public static WebApplication Build(string dataFolder, string url)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var polls = new ConcurrentDictionary<string, string>();

            app.MapPost("/niws/niws_NIF.svc", async context =>
            {
                var request = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
                var call = request.Root.Element(Soap + "Body").Elements().First();
                string Argument(string name) => (string)call.Element(Contract + name);
                string Poll(string file)
                {
                    var pollingId = Guid.NewGuid().ToString();
                    polls[pollingId] = file;
                    return pollingId;
                }

                var key = Argument("ServiceKey");
                var keyFolder = Path.Combine(dataFolder, key ?? "");
                DateTime date;
                string file, result;
                if (!Operations.Contains(call.Name.LocalName))
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }
                if (string.IsNullOrEmpty(key) || !Directory.Exists(keyFolder))
                    result = "100";
                else if (call.Name.LocalName == "RequestMerchantStatement")
                    result = DateTime.TryParseExact(Argument("FromActionDate"), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                        ? Poll(Path.Combine(keyFolder, date.ToString("yyyyMMdd") + ".txt")) : "101";
                else if (call.Name.LocalName == "RequestTransactionTypes")
                    result = Poll(Path.Combine(keyFolder, "types.txt"));
                else
                {
                    var lines = polls.TryGetValue(Argument("PollingId") ?? "", out file) && File.Exists(file)
                        ? File.ReadAllLines(file).Where(l => l.Length > 0).ToArray() : new string[0];
                    result = lines.Length > 0 ? string.Join("\r\n", lines) : "NO CHANGE";
                }

                var response = new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                    new XElement(Contract + (call.Name.LocalName + "Response"), new XElement(Contract + (call.Name.LocalName + "Result"), result))));
                var text = new StringBuilder();
                // Entitize keeps the CR of each CR LF (&#xD;) through the client's XML reader.
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, NewLineHandling = NewLineHandling.Entitize }))
                    response.WriteTo(writer);
                context.Response.ContentType = "text/xml; charset=utf-8";
                await context.Response.WriteAsync(text.ToString());
            });
            return app;
        }
    }
}
