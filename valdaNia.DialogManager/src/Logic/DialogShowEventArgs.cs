using System;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.WinUI;
using valdaNia.Utils.Helpers;

namespace valdaNia.DialogManager.Logic
{
    /// <summary>
    /// Event arguments of a dialog being shown.
    /// </summary>
    public class DialogShowEventArgs : EventArgs
    {
        #region Fields

        private readonly DialogType fDialogType;
        /// <summary>
        /// Kept as a plain int so one event type can carry the sub-type enum of any dialog kind,
        /// such as DownloadDialogType.
        /// </summary>
        private readonly int fDialogSubType;
        private object fParameters;

        #endregion

        #region Public

        /// <summary>
        /// Initializes a new instance of the class DialogShowEventArgs.
        /// </summary>
        /// <param name="dialogType"></param>
        /// <param name="dialogSubType"></param>
        /// <param name="parameters"></param>
        public DialogShowEventArgs(DialogType dialogType, int dialogSubType, object parameters)
        {
            fDialogType = dialogType;
            fDialogSubType = dialogSubType;
            // Set through the property because handlers may replace the parameters object while
            // the event is handled.
            Parameters = parameters;
        }

        /// <summary>
        /// Gets dialog type.
        /// </summary>
        public DialogType DialogType
        {
            get { return fDialogType; }
        }

        /// <summary>
        /// Gets dialog subtype.
        /// </summary>
        public int DialogSubType
        {
            get { return fDialogSubType; }
        }

        /// <summary>
        /// Gets or sets parameters related to dialog type.
        /// </summary>
        public object Parameters
        {
            get { return fParameters; }
            set { fParameters = value; }
        }

        #endregion
    }
}
