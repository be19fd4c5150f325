// Stand-in for LumenWorks.Framework.IO.Csv (LumenWorksCsvReader), a package not served here.
// Only the members the parsers call; the reading itself is handed on to CsvHelper's CsvParser.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Skips one header record on the first read when headers are declared, then serves each
    /// following record's fields by index from the parser.
    /// </summary>
    public enum ValueTrimmingOptions { None, UnquotedOnly }

    public enum MissingFieldAction { ParseError, ReplaceByEmpty }

    /// <summary>
    /// Carries no data here, unlike the LumenWorks class, which holds the error and an action the
    /// handler can set.
    /// </summary>
    public class ParseErrorEventArgs : EventArgs { }

    public class CsvReader : IDataRecord
    {
        public const char DefaultEscape = '"';
        public const char DefaultComment = '#';

        private readonly CsvParser parser;
        private bool headersRead;

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimmingOptions)
        {
            headersRead = !hasHeaders;
            parser = new CsvParser(reader, new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = delimiter.ToString(),
                Quote = quote,
                Escape = escape,
                Comment = comment,
                AllowComments = true,
                TrimOptions = trimmingOptions == ValueTrimmingOptions.UnquotedOnly ? TrimOptions.Trim : TrimOptions.None,
                BadDataFound = args => ParseError?.Invoke(this, new ParseErrorEventArgs())
            });
        }

        public MissingFieldAction MissingFieldAction { get; set; }

        public event EventHandler<ParseErrorEventArgs> ParseError;

        public bool ReadNextRecord()
        {
            if (!headersRead)
            {
                headersRead = true;
                if (!parser.Read())
                    return false;
            }
            return parser.Read();
        }

        /// <summary>
        /// Gives the current record's own field count here, whereas LumenWorks keeps the count
        /// fixed from the first record or header.
        /// </summary>
        public int FieldCount => parser.Count;

        public string GetString(int i)
        {
            if (i < parser.Count)
                return parser[i];
            if (MissingFieldAction == MissingFieldAction.ReplaceByEmpty)
                return "";
            throw new IndexOutOfRangeException(string.Format("Record {0} has no field {1}.", parser.Row, i));
        }

        // IDataRecord members the parsers do not call.
        object IDataRecord.this[int i] => throw new NotSupportedException();
        object IDataRecord.this[string name] => throw new NotSupportedException();
        bool IDataRecord.GetBoolean(int i) => throw new NotSupportedException();
        byte IDataRecord.GetByte(int i) => throw new NotSupportedException();
        long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        char IDataRecord.GetChar(int i) => throw new NotSupportedException();
        long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => throw new NotSupportedException();
        IDataReader IDataRecord.GetData(int i) => throw new NotSupportedException();
        string IDataRecord.GetDataTypeName(int i) => throw new NotSupportedException();
        DateTime IDataRecord.GetDateTime(int i) => throw new NotSupportedException();
        decimal IDataRecord.GetDecimal(int i) => throw new NotSupportedException();
        double IDataRecord.GetDouble(int i) => throw new NotSupportedException();
        Type IDataRecord.GetFieldType(int i) => throw new NotSupportedException();
        float IDataRecord.GetFloat(int i) => throw new NotSupportedException();
        Guid IDataRecord.GetGuid(int i) => throw new NotSupportedException();
        short IDataRecord.GetInt16(int i) => throw new NotSupportedException();
        int IDataRecord.GetInt32(int i) => throw new NotSupportedException();
        long IDataRecord.GetInt64(int i) => throw new NotSupportedException();
        string IDataRecord.GetName(int i) => throw new NotSupportedException();
        int IDataRecord.GetOrdinal(string name) => throw new NotSupportedException();
        object IDataRecord.GetValue(int i) => throw new NotSupportedException();
        int IDataRecord.GetValues(object[] values) => throw new NotSupportedException();
        bool IDataRecord.IsDBNull(int i) => throw new NotSupportedException();
    }
}
