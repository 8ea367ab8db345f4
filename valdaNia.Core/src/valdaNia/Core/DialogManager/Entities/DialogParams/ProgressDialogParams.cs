/*
 * Holds a timeout value and a flag for whether that timeout occurred. Unlike its sibling classes,
 * it uses the base class's DialogResult instead of overriding it.
 */
using System;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    [Serializable]
    public class ProgressDialogParams : BaseDialogParams
    {
        int timeoutValue;
        public int TimeoutValue
        {
            get { return this.timeoutValue; }
            set { this.timeoutValue = value; }
        }

        bool timeoutOccurred;
        public bool TimeoutOccurred
        {
            get { return this.timeoutOccurred; }
            set { this.timeoutOccurred = value; }
        }

        public ProgressDialogParams()
        {

        }
    }
}
