using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using NifService;

namespace Quanefen.Pastel.Importers.Tests
{
    /// <summary>
    /// Starts the NIF stand-in on a loopback port, points the importers at it, and gives each test
    /// a fresh company database.
    /// </summary>
    public sealed class NetcashService : IDisposable
    {
        /// <summary>
        /// Each instance gets its own temporary data folder, so service keys from different test
        /// classes never share files.
        /// </summary>
        private readonly string dataFolder = Directory.CreateTempSubdirectory().FullName;
        private readonly WebApplication server;

        public NetcashService()
        {
            // Port 0 lets the OS pick a free loopback port, so tests running side by side do not
            // collide.
            server = NifServer.Build(dataFolder, "http://127.0.0.1:0");
            // The bound address is only known once the server has started, so the environment
            // variable below must be set after this call.
            server.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("NETCASH_NIF_URL", server.Urls.First() + "/niws/niws_NIF.svc");
        }

        public static void UseNewCompanyDatabase()
        {
            // A new temporary folder on every call gives each test an empty company database.
            Environment.SetEnvironmentVariable("PASTEL_COMPANY_DB", Path.Combine(Directory.CreateTempSubdirectory().FullName, "company.db"));
        }

        /// <summary>
        /// A service key the stand-in holds, with its data files (yyyyMMdd.txt, types.txt) and their lines.
        /// </summary>
        public string ServiceKey(params (string File, string[] Lines)[] files)
        {
            // A new GUID per key keeps each test's data files in a folder of their own.
            var key = Guid.NewGuid().ToString();
            Directory.CreateDirectory(Path.Combine(dataFolder, key));
            foreach (var file in files)
                Write(key, file);
            return key;
        }

        public void Write(string serviceKey, (string File, string[] Lines) file)
        {
            File.WriteAllLines(Path.Combine(dataFolder, serviceKey, file.File), file.Lines);
        }

        public void Dispose()
        {
            server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
