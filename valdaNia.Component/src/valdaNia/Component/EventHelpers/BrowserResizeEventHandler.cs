/*
 * Delegate type for handlers that receive a sender and a BrowserResizeEventArgs payload.
 */
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void BrowserResizeEventHandler(object sender, BrowserResizeEventArgs e);
}
