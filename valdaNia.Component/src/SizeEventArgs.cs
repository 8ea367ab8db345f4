/*
 * Event data carrying a Size, settable only through its private setter.
 */
using System;
using System.Drawing;

public sealed class SizeEventArgs : EventArgs
{
    private Size m_Size;

    public Size GetSize()
    {
        return this.m_Size;
    }

    private void SetSize(Size value)
    {
        this.m_Size = value;
    }
}
