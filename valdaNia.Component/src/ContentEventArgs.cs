/*
 * Event data holding one BrowserState, read through GetContent.
 */
using System;

public sealed class ContentEventArgs : EventArgs
{
    private BrowserState content;
    public BrowserState GetContent() { return content; }
    private void SetContent(BrowserState value) { content = value; }
}
