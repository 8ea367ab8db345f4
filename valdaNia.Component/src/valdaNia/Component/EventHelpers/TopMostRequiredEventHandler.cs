/*
 * Delegate type for handlers that receive a sender and a BrowserTopMostEventArgs payload.
 */
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void TopMostRequiredEventHandler(object sender, BrowserTopMostEventArgs e);
}
