using System;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    /// <summary>
    /// Base for every dialog's settings; Serializable, so subclasses must keep their fields
    /// serializable to be copied or stored whole.
    /// </summary>
    [Serializable]
    public class BaseDialogParams
    {
        bool enablePlayback;

        public bool EnablePlayback
        {
            get { return this.enablePlayback; }
            set { this.enablePlayback = value; }
        }

        bool showHookDialog;

        /// <summary>
        /// The answer given to the dialog; each kind of settings keeps it in its own field.
        /// </summary>
        public virtual DialogResult DialogResult { get; set; }

        /// <summary>
        /// ShowHookDialog defaults to true here, so every subclass starts with it set unless
        /// changed later.
        /// </summary>
        public BaseDialogParams()
        {
            this.ShowHookDialog = true;
        }

        public bool ShowHookDialog
        {
            get { return this.showHookDialog; }
            set { this.showHookDialog = value; }
        }

        /// <summary>
        /// The name valdaNia.Core's handlers use for ShowHookDialog; both read one field.
        /// </summary>
        public bool EnableOurHookDialog
        {
            get { return this.showHookDialog; }
            set { this.showHookDialog = value; }
        }
    }
}
