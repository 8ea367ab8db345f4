/*
 * Records where in some source text a problem occurred: line, column and offset, plus the text
 * itself. The base message is always passed as empty, and Message is overridden to return the
 * class's own field instead. Serialization writes and reads these five fields by key.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

[Serializable]
internal class PositionalException : Exception
{
    private string m_Message;
    private string m_SourceText;
    private int m_ColumnNumber;
    private long m_OffsetValue;
    private int m_LineNumber;

    /// <summary>
    /// Used when no position is known. All three positions become -1 and the source text becomes
    /// empty; a null message becomes empty.
    /// </summary>
    public PositionalException(string message, Exception innerException) : base(string.Empty, innerException)
    {
        this.m_Message = (message == null) ? string.Empty : message;
        this.m_SourceText = string.Empty;
        this.m_LineNumber = -1;
        this.m_OffsetValue = -1L;
        this.m_ColumnNumber = -1;
    }

    /// <summary>
    /// Fills the localized format with offset, column, line and text as placeholders 0 to 3, in
    /// that order.
    /// </summary>
    public PositionalException(string sourceText, int lineNumber, long offsetValue, int columnNumber, Exception innerException) : base(string.Empty, innerException)
    {
        this.m_SourceText = (sourceText == null) ? string.Empty : sourceText;
        this.m_LineNumber = lineNumber;
        this.m_OffsetValue = offsetValue;
        this.m_ColumnNumber = columnNumber;
        this.m_Message = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetLocalizedString08(), new object[] { this.m_OffsetValue, this.m_ColumnNumber, this.m_LineNumber, this.m_SourceText });
    }

    protected PositionalException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        this.m_Message = info.GetString(StringTable.act(-1313129918));
        this.m_SourceText = info.GetString(StringTable.act(-1313129902));
        this.m_LineNumber = info.GetInt32(StringTable.act(-1313129948));
        this.m_OffsetValue = info.GetInt64(StringTable.act(-1313129970));
        this.m_ColumnNumber = info.GetInt32(StringTable.act(-1313129961));
    }

    public string GetSourceText()
    {
        return this.m_SourceText;
    }

    public int GetLineNumber()
    {
        return this.m_LineNumber;
    }

    public long GetOffsetValue()
    {
        return this.m_OffsetValue;
    }

    public int GetColumnNumber()
    {
        return this.m_ColumnNumber;
    }

    public override string Message
    {
        get
        {
            return this.m_Message;
        }
    }

    /// <summary>
    /// Each key and value type here must match what the serialization constructor reads back, or
    /// deserialization fails.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(StringTable.act(-1313129918), this.m_Message);
        info.AddValue(StringTable.act(-1313129902), this.m_SourceText);
        info.AddValue(StringTable.act(-1313129948), this.m_LineNumber);
        info.AddValue(StringTable.act(-1313129970), this.m_OffsetValue);
        info.AddValue(StringTable.act(-1313129961), this.m_ColumnNumber);
    }
}
