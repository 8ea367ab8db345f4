/*
 * Delegate type for player-mode-change handlers, whose payload is typed as plain EventArgs.
 */
using System;
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void PlayerModeChangedEventHandler(object sender, EventArgs e);
}
