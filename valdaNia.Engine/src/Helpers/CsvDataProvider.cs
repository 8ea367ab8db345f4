/*
 * Reads a CSV file one record at a time for macro playback. Setting FileName resolves the path
 * against the data-sources folder, opens a shared read stream and a CachedCsvReader, and moves to
 * record 0. CurrentRecordIndex then moves the reader, and FieldCount and GetFieldValue read the
 * current record. UseRegionalSettings must be set before FileName, because the field separator is
 * chosen only when the file opens.
 */
using System;
using System.Globalization;
using System.IO;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Logic;
using valdaNia.IO.Csv;

namespace valdaNia.Engine.Helpers
{
    public class CsvDataProvider
    {
        private StreamReader _reader;
        private CachedCsvReader _csvReader;
        private bool _userRegionalSettings;
        private string _fileName = string.Empty;
        private long _index = -1;

        public CsvDataProvider()
        {
        }

        public bool UseRegionalSettings
        {
            get { return _userRegionalSettings; }
            set { _userRegionalSettings = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                // The comparison is against the stored, possibly rooted path, so assigning the
                // same relative name again reopens the file and returns to record 0.
                if (_fileName == value) return;

                _fileName = value;

                if (_csvReader != null) { _csvReader.Dispose(); _csvReader = null; }
                if (_reader != null) { _reader.Dispose(); _reader = null; }

                if (string.IsNullOrEmpty(_fileName))
                {
                    _index = -1;
                    return;
                }

                // Relative names resolve inside the data-sources folder, e.g. "orders.csv" becomes
                // that folder's path joined with orders.csv.
                if (!Path.IsPathRooted(_fileName))
                {
                    _fileName = Path.Combine(MacroManager.Instance.Directories.FolderDataSources, _fileName);
                }

                if (!File.Exists(_fileName))
                {
                    // The index is reset before throwing, but the field keeps the resolved name
                    // and no reader is open.
                    _index = -1;
                    throw new FileNotFoundException("specified file cannot be found: " + _fileName);
                }

                // FileShare.ReadWrite lets other programs keep the file open for writing while it
                // is read here.
                _reader = new StreamReader(new FileStream(_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), System.Text.Encoding.Default);

                var listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                // With regional settings on, a culture whose list separator is ";" gives ';'.
                // Otherwise, or when that separator is empty, fields split on commas.
                var fieldSeparator = (!String.IsNullOrEmpty(listSeparator) && _userRegionalSettings) ? (listSeparator[0]) : ',';
                _csvReader = new CachedCsvReader(_reader, false, fieldSeparator);
                // Forcing -1 first makes the assignment of 0 a real change, so the setter goes on
                // to call MoveTo(0).
                _index = -1;
                CurrentRecordIndex = 0;
            }
        }

        public long CurrentRecordIndex
        {
            get { return _index; }

            set
            {
                if (_index != value)
                {
                    if (_csvReader == null)
                    {
                        _index = -1;
                        return;
                    }
                    // The index is stored before MoveTo, so after an out-of-range failure it still
                    // holds the requested value.
                    _index = value;
                    try
                    {
                        _csvReader.MoveTo(value);
                    }
                    catch (ArgumentOutOfRangeException exc)
                    {
                        // During playback the error is wrapped so it is reported against the
                        // running command. Outside playback the original exception propagates
                        // unchanged.
                        if (MacroManager.Instance.Player.CurrentCommand != null)
                        {
                            throw new MacroPlaybackException(MacroManager.Instance.Player.CurrentCommand, exc.Message,
                                                             ErrorCode.SCRIPTING_INTERFACE_ERROR, exc, false);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
        }

        public int FieldCount
        {
            get { return _csvReader == null ? 0 : _csvReader.FieldCount; }
        }

        public string GetFieldValue(int index)
        {
            if (_csvReader == null) return null;
            // Null means no file is open. An absent field reads as an empty string instead.
            return _csvReader[index] ?? string.Empty;
        }
    }
}
