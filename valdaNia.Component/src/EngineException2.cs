/*
 * Exception carrying an integer error code that stays -1400 unless the (string, int) constructor
 * or SetErrorCode changes it.
 */
using System;

internal class EngineException2 : Exception
{
    private int m_ErrorCode = -1400;

    public EngineException2()
    {
    }

    public EngineException2(string message) : base(message)
    {
    }

    public EngineException2(string message, int errorCode) : base(message)
    {
        this.SetErrorCode(errorCode);
    }

    /// <summary>
    /// Inner message "Timeout" with text "abc" gives Exception=Timeout ActualValue='abc'; a null
    /// inner adds an empty message.
    /// </summary>
    public EngineException2(string message, Exception e) : base($"Exception={e?.Message ?? string.Empty} ActualValue='{message}'", e)
    {
    }

    public EngineException2(string message, object obj) : base(message)
    {
    }

    public int GetErrorCode()
    {
        return this.m_ErrorCode;
    }

    public void SetErrorCode(int value)
    {
        this.m_ErrorCode = value;
    }
}
