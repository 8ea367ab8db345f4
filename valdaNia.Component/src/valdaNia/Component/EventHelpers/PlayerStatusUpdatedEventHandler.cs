/*
 * Delegate type for player status-update handlers, whose payload is typed as plain EventArgs.
 */
using System;
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void PlayerStatusUpdatedEventHandler(object sender, EventArgs e);
}
