// Stand-in for Sage.Pastel.Persistence.VistaDBHelper, the host program's company database layer.
// Stores the Netcash feeds and transaction types for real, in a SQLite file: the path is the
// environment variable PASTEL_COMPANY_DB, by default company.db in the working directory.
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace Sage.Pastel.Persistence
{
    public class VistaDBHelper
    {
        // The schema version that holds the Netcash transaction types.
        private const int SchemaVersion = 19;

        private readonly string connectionString = new SqliteConnectionStringBuilder
        {
            DataSource = Environment.GetEnvironmentVariable("PASTEL_COMPANY_DB") ?? "company.db"
        }.ToString();

        private T Run<T>(Func<SqliteCommand, T> run, string sql, params object[] values)
        {
            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "CREATE TABLE IF NOT EXISTS SagePayFeeds (ServiceKey TEXT, StatementDate TEXT, CompletedDate TEXT);" +
                    "CREATE TABLE IF NOT EXISTS SagePayTransactionTypes (Code TEXT PRIMARY KEY, Description TEXT, LedgerAccount TEXT);" +
                    "PRAGMA user_version = " + SchemaVersion;
                command.ExecuteNonQuery();
                command.CommandText = sql;
                for (var i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("$" + i, values[i] ?? DBNull.Value);
                return run(command);
            }
        }

        public DateTime GetLastStatementImportDate(string serviceKey)
        {
            var last = Run(c => c.ExecuteScalar(), "SELECT MAX(StatementDate) FROM SagePayFeeds WHERE ServiceKey = $0", serviceKey);
            return last is string date ? DateTime.Parse(date) : DateTime.MinValue;
        }

        public void SaveFeed(string serviceKey, DateTime statementDate, DateTime completedDate)
        {
            Run(c => c.ExecuteNonQuery(), "INSERT INTO SagePayFeeds VALUES ($0, $1, $2)", serviceKey, statementDate.ToString("s"), completedDate.ToString("s"));
        }

        public int GetDBVersion()
        {
            return Convert.ToInt32(Run(c => c.ExecuteScalar(), "PRAGMA user_version"));
        }

        public List<Tuple<string, string, string>> GetSagePayTransactionTypes()
        {
            return Run(c =>
            {
                var types = new List<Tuple<string, string, string>>();
                using (var reader = c.ExecuteReader())
                    while (reader.Read())
                        types.Add(Tuple.Create(reader.GetString(0), reader.GetString(1), reader.GetString(2)));
                return types;
            }, "SELECT Code, Description, LedgerAccount FROM SagePayTransactionTypes");
        }

        public void UpdateSagePayTransactionTypes(List<Tuple<string, string, string>> types)
        {
            foreach (var type in types)
                Run(c => c.ExecuteNonQuery(), "INSERT OR REPLACE INTO SagePayTransactionTypes VALUES ($0, $1, $2)", type.Item1, type.Item2, type.Item3);
        }
    }
}
