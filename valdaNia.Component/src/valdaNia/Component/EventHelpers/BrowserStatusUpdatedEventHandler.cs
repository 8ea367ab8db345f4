/*
 * Delegate type for browser status-update handlers, whose payload is typed as plain EventArgs.
 */
using System;
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void BrowserStatusUpdatedEventHandler(object sender, EventArgs e);
}
