/*
 * Event data carrying status text, settable only through its private setter.
 */
using System;

public sealed class StatusEventArgs : EventArgs
{
    private string m_StatusText;

    public string GetStatusText()
    {
        return this.m_StatusText;
    }

    private void SetStatusText(string value)
    {
        this.m_StatusText = value;
    }
}
