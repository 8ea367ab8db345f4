#region Imports

using System;
using System.Globalization;
using System.IO;
using System.Text;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Logic;
using valdaNia.Core.Properties;
using valdaNia.IO.Csv;

#endregion

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Provides access to CSV files.
    /// </summary>
    public class CsvDataProvider
    {
        private StreamReader streamReader;
        private CachedCsvReader csvReader;
        private bool useRegionalSettings;
        private string fileName = string.Empty;
        private long currentRecordIndex = -1;

        /// <summary>
        /// Gets or sets a value indicating whether use regional settings.
        /// </summary>
        public bool UseRegionalSettings
        {
            get
            {
                return useRegionalSettings;
            }

            set
            {
                useRegionalSettings = value;
            }
        }

        /// <summary>
        /// Gets or sets name of the CSV file.
        /// </summary>
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                // Assigning the same name again, also a relative one, is ignored, so it neither
                // reopens the file nor rewinds to the first record.
                string resolved = string.IsNullOrEmpty(value) || Path.IsPathRooted(value)
                    ? value : Path.Combine(MacroManager.Instance.Directories.FolderDataSources, value);
                if (fileName != resolved)
                {
                    fileName = value;

                    // try close CSV
                    if (csvReader != null)
                    {
                        // Both readers are disposed and set to null, so after an empty or
                        // missing name, CurrentRecordIndex and FieldCount report that no file
                        // is open.
                        csvReader.Dispose();
                        csvReader = null;
                    }
                    if (streamReader != null)
                    {
                        streamReader.Dispose();
                        streamReader = null;
                    }
                    
                    // if filename is empty exit
                    if (string.IsNullOrEmpty(this.fileName))
                    {
                        currentRecordIndex = -1;
                        return;
                    }

                    // fullname
                    if (!Path.IsPathRooted(this.fileName))
                    {
                        // Relative names are resolved against the data sources folder. For
                        // example, "a.csv" becomes FolderDataSources\a.csv.
                        this.fileName = Path.Combine(MacroManager.Instance.Directories.FolderDataSources, fileName);
                    }

                    // test if it exists
                    if (!File.Exists(this.fileName))
                    {
                        currentRecordIndex = -1;
                        throw new FileNotFoundException(string.Format("The file '{0}' isn't found!", this.fileName));
                    }

                    // open file
                    streamReader = new StreamReader(new FileStream(this.fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Default);
                    string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                    // Only the first character of the culture's list separator is used, and only
                    // when UseRegionalSettings is on; otherwise the separator is a comma.
                    char separatorChar = !String.IsNullOrEmpty(listSeparator) && UseRegionalSettings ? listSeparator[0] : ',';
                    
                    // open as CSV using cached csv reader
                    csvReader = new CachedCsvReader(streamReader, false, separatorChar);
                    // Goes through the property so that the reader actually moves to the first
                    // record.
                    CurrentRecordIndex = 0;
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of current record (row).
        /// </summary>
        public long CurrentRecordIndex
        {
            get
            {
                return currentRecordIndex;
            }
            set
            {
                // empty csv
                if (csvReader == null)
                {
                    this.currentRecordIndex = -1; 
                }
                else
                {
                    // store index
                    this.currentRecordIndex = value;

                    try
                    {
                        // move to record
                        csvReader.MoveTo(value);
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        // An out-of-range move during playback is reported as a macro error with
                        // code -1240; outside playback the original exception is rethrown.
                        if (MacroManager.Instance.Player.CurrentCommand != null)
                        {
                            throw new MacroPlaybackException(MacroManager.Instance.Player.CurrentCommand, ex.Message, -1240, ex, false);
                        }

                        throw;
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets the fields in current record.
        /// </summary>
        public int FieldCount
        {
            get
            {
                return csvReader == null ? 0 : csvReader.FieldCount;
            }
        }

        /// <summary>
        /// Gets the value of field with index inside current record.
        /// </summary>
        /// <param name="index">The index.</param>
        public string GetFieldValue(int index)
        {
            // Returns null when no file is open and an empty string for a field that has no value.
            return csvReader == null ? null : (csvReader[index] ?? string.Empty);
        }
    }
}
