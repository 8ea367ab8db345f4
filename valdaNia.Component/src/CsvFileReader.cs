/*
 * Reads a CSV file one row at a time through a CsvParser wrapped around a StreamReader opened for
 * shared reading. SetFilePath resolves the path, disposes any previous reader and parser, opens
 * the new file and seeks to row 0. SeekRow then moves the parser, and GetField reads columns of
 * the current row. currentRow is -1 whenever no file is open.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

public sealed class CsvFileReader
{
    private StreamReader reader = (StreamReader)null;
    private CsvParser parser = (CsvParser)null;
    private bool hasHeader = false;
    private string filePath = string.Empty;
    /// <summary>
    /// -1 means no file is open; otherwise it holds the row last requested through SeekRow.
    /// </summary>
    private long currentRow = -1L;

    public CsvFileReader()
    {
    }

    public bool GetHasHeader()
    {
        return this.hasHeader;
    }

    /// <summary>
    /// The flag is read only when SetFilePath builds a parser, so it affects files opened after it
    /// is set.
    /// </summary>
    public void SetHasHeader(bool value)
    {
        this.hasHeader = value;
    }

    public string GetFilePath()
    {
        return this.filePath;
    }

    public void SetFilePath(string path)
    {
        // Returns without reopening when the path is unchanged, or when a relative path resolves
        // under bgm() to the absolute path already open.
        if (!(this.filePath != path) || (!string.IsNullOrEmpty(path) && !Path.IsPathRooted(path) && this.filePath == Path.Combine(MacroHost.GetInstance().GetEventLog().bgm(), path)))
            return;
        this.filePath = path;
        // The old parser and reader are released before the new file is checked, so a failed open
        // leaves the instance with no file.
        if (this.parser != null)
            this.parser.Dispose();
        this.parser = (CsvParser)null;
        if (this.reader != null)
            this.reader.Dispose();
        this.reader = (StreamReader)null;
        if (string.IsNullOrEmpty(this.filePath))
        {
            this.currentRow = -1L;
        }
        else
        {
            if (!Path.IsPathRooted(this.filePath))
                this.filePath = Path.Combine(MacroHost.GetInstance().GetEventLog().bgm(), this.filePath);
            // filePath keeps the new value even though the open fails and the exception
            // propagates.
            if (!File.Exists(this.filePath))
            {
                this.currentRow = -1L;
                throw new FileNotFoundException(string.Format(StringTable.act(-1313121841), (object)this.filePath));
            }
            // FileShare.ReadWrite lets the file be opened while another process still has it open
            // for writing.
            FileStream access = new FileStream(this.filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            Encoding systemDefaultEncoding = Encoding.Default;
            StreamReader streamReader = new StreamReader(access, systemDefaultEncoding);
            this.reader = streamReader;
            string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            char delimiter = !string.IsNullOrEmpty(listSeparator) && this.GetHasHeader() ? listSeparator[0] : ',';
            this.parser = new CsvParser(this.reader, false, delimiter);
            this.SeekRow(0L);
        }
    }

    public long GetCurrentRow()
    {
        return this.currentRow;
    }

    public void SeekRow(long row)
    {
        if (this.parser == null)
        {
            this.currentRow = -1L;
        }
        else
        {
            // The row is stored before the seek, so after a failed seek currentRow already holds
            // the requested row.
            this.currentRow = row;
            try
            {
                this.parser.__nd23cb45f0d65b10f1a12d258(row);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
                // Without ang() the original exception is rethrown unchanged; otherwise it is
                // wrapped in a SaveAsException that keeps it as the inner exception.
                if (context.ang() == null)
                    throw;
                else
                    throw new SaveAsException(context.ang(), ex.Message, -1240, (Exception)ex, false);
            }
        }
    }

    public int GetFieldCount()
    {
        return this.parser.FieldCount;
    }

    /// <summary>
    /// Returns null when no file is open and an empty string for a null field, so callers can tell
    /// the two cases apart.
    /// </summary>
    public string GetField(int index)
    {
        if (this.parser == null)
            return null;
        string value = this.parser[index];
        if (value != null)
            return value;
        return string.Empty;
    }
}
