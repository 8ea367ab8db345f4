/*
 * Declares an event-handler delegate whose events carry no custom data.
 */
using System;

namespace valdaNia.Core.Logic
{
    /// <summary>
    /// Any method taking an object sender and EventArgs can be bound.
    /// </summary>
    public delegate void LoopVariableDetectedEventHandler(object sender, EventArgs e);
}
