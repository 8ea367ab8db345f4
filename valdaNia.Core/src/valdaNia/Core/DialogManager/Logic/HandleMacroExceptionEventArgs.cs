/*
 * Event data that carries one Action delegate, set by the constructor and replaceable through its
 * public setter.
 */
namespace valdaNia.Core.DialogManager.Logic
{
    using System;

    public class HandleMacroExceptionEventArgs : EventArgs
    {
        public Action Action { get; set; }
        public HandleMacroExceptionEventArgs(Action action)
        {
            Action = action;
        }
    }
}
