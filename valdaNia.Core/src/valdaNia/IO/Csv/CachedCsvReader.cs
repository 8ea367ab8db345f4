using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using valdaNia.IO.Csv.Exceptions;

namespace valdaNia.IO.Csv
{
    /// <summary>
    /// Reads CSV text record by record and keeps the records read, so the data source can move to
    /// any row (!DATASOURCE_LINE) and read its fields. A field may be put in double quotes; inside
    /// quotes the delimiter and line breaks are text and "" is one quote.
    /// </summary>
    public class CachedCsvReader : IDisposable
    {
        private readonly TextReader _reader;
        private readonly char _delimiter;
        private readonly List<string[]> _records = new List<string[]>();
        private long _currentIndex = -1;
        private bool _endOfData;

        /// <summary>
        /// hasHeaders true makes the first record the header, which is not counted as data.
        /// </summary>
        public CachedCsvReader(TextReader reader, bool hasHeaders, char delimiter)
        {
            _reader = reader ?? throw new ArgumentNullException(nameof(reader));
            _delimiter = delimiter;
            if (hasHeaders)
                ReadRecord();
        }

        /// <summary>Number of fields of the current record (of the first record before any move).</summary>
        public int FieldCount
        {
            get
            {
                if (_currentIndex >= 0 && _currentIndex < _records.Count)
                    return _records[(int)_currentIndex].Length;
                return EnsureRecord(0) ? _records[0].Length : 0;
            }
        }

        /// <summary>The field of the current record; null when the record has no such field.</summary>
        public string this[int field]
        {
            get
            {
                if (_currentIndex < 0 || _currentIndex >= _records.Count)
                    throw new InvalidOperationException("No current record.");
                string[] record = _records[(int)_currentIndex];
                return field >= 0 && field < record.Length ? record[field] : null;
            }
        }

        /// <summary>
        /// Makes the record with this 0-based index current; throws ArgumentOutOfRangeException
        /// when the data has fewer records.
        /// </summary>
        public bool MoveTo(long record)
        {
            if (record < 0 || !EnsureRecord(record))
                throw new ArgumentOutOfRangeException(nameof(record), record, "The data source has no line " + (record + 1) + ".");
            _currentIndex = record;
            return true;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }

        private bool EnsureRecord(long index)
        {
            while (_records.Count <= index && !_endOfData)
            {
                string[] record = ReadRecord();
                if (record != null)
                    _records.Add(record);
            }
            return index < _records.Count;
        }

        private string[] ReadRecord()
        {
            // Blank lines between records are skipped.
            int c;
            while ((c = _reader.Peek()) == '\r' || c == '\n')
                _reader.Read();
            if (c == -1)
            {
                _endOfData = true;
                return null;
            }

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            bool fieldStart = true;
            while (true)
            {
                c = _reader.Read();
                if (quoted)
                {
                    if (c == -1)
                        throw new MalformedCsvException("A quoted field is not closed before the end of the data.", _records.Count, fields.Count);
                    if (c == '"')
                    {
                        if (_reader.Peek() == '"')
                        {
                            _reader.Read();
                            field.Append('"');
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append((char)c);
                    }
                    continue;
                }
                if (c == '"' && fieldStart)
                {
                    quoted = true;
                    fieldStart = false;
                    continue;
                }
                if (c == _delimiter)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                    fieldStart = true;
                    continue;
                }
                if (c == -1 || c == '\r' || c == '\n')
                {
                    if (c == '\r' && _reader.Peek() == '\n')
                        _reader.Read();
                    fields.Add(field.ToString());
                    if (c == -1)
                        _endOfData = true;
                    return fields.ToArray();
                }
                field.Append((char)c);
                fieldStart = false;
            }
        }
    }
}
