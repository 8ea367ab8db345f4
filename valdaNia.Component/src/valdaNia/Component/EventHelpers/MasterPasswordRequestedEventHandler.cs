/*
 * Delegate type for handlers that receive a sender and a MasterPasswordEventArgs payload.
 */
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void MasterPasswordRequestedEventHandler(object sender, MasterPasswordEventArgs e);
}
