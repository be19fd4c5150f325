/*
 * Keeps key=value settings in settings.ini, resolved against the current working directory. The
 * file is read once in the constructor and is rewritten whole and reread each time LastImportDate
 * is set. A missing file makes the constructor throw.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    public class SagePaySettings
    {
        private Dictionary<string, string> settings;
        private string file = "settings.ini";

        public SagePaySettings()
        {
            settings = new Dictionary<string, string>();
            LoadSettings();
        }

        private void LoadSettings()
        {
            settings.Clear();
            var lines = File.ReadAllLines(file);
            foreach (var l in lines)
            {
                var pair = l.Split('=');
                // Lines without exactly one '=' are skipped, so a value containing '=' is lost on
                // reload; a repeated key makes Add throw.
                if (pair.Length == 2)
                    settings.Add(pair[0], pair[1]);
            }
        }

        private void SaveSettings()
        {
            TextWriter tw = new StreamWriter(file);
            foreach (var p in settings)
                tw.WriteLine(String.Format("{0}={1}", p.Key, p.Value));
            tw.Close();
            LoadSettings();
        }

        public DateTime LastImportDate
        {
            get
            {
                // Throws KeyNotFoundException if the file has no lastDate line.
                return new DateTime(Int64.Parse(settings["lastDate"]));
            }

            set
            {
                // Stored as ticks, so the exact instant survives the round trip, but the getter
                // returns it with Unspecified kind.
                settings["lastDate"] = value.Ticks.ToString();                
                SaveSettings();
            }
        }
    }
}
