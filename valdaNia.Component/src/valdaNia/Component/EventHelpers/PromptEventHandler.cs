/*
 * Delegate type for handlers that receive a sender and a PromptEventArgs payload.
 */
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void PromptEventHandler(object sender, PromptEventArgs e);
}
