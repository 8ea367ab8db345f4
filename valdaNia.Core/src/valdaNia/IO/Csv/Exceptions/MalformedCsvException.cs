using System;

namespace valdaNia.IO.Csv.Exceptions
{
    /// <summary>
    /// The CSV data breaks the format, e.g. a quoted field that is never closed.
    /// </summary>
    public class MalformedCsvException : Exception
    {
        public MalformedCsvException(string message, long recordIndex, int fieldIndex)
            : base(string.Format("{0} (record {1}, field {2})", message, recordIndex + 1, fieldIndex + 1))
        {
            RecordIndex = recordIndex;
            FieldIndex = fieldIndex;
        }

        public long RecordIndex { get; }

        public int FieldIndex { get; }
    }
}
