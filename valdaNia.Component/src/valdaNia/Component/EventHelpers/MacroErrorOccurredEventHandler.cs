/*
 * Delegate type for macro-error handlers, whose payload is typed as plain EventArgs.
 */
using System;
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void MacroErrorOccurredEventHandler(object sender, EventArgs e);
}
