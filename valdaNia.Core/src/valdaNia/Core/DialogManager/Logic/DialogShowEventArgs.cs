/*
 * Carries the details of a dialog being shown: the hook and handler involved, the dialog type, an
 * integer subtype and a parameters object. The constructor sets the first four through private
 * setters, so they keep the given values for the life of the event. Parameters has a public
 * setter, so code that receives the event can replace it.
 */
using System;
using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.Logic
{
    public class DialogShowEventArgs : EventArgs
    {
        #region Contructors

        public DialogShowEventArgs(DialogHook dialogHook, BaseDialogHandler dialogHandler, DialogType dialogType, int dialogSubType, object parameters)
        {
            DialogHook = dialogHook;
            DialogHandler = dialogHandler;
            DialogType = dialogType;
            DialogSubType = dialogSubType;
            Parameters = parameters;
        }

        #endregion

        #region Properties

        private DialogHook _dialogHook;

        public DialogHook DialogHook
        {
            get { return _dialogHook; }
            private set { _dialogHook = value; }
        }

        private BaseDialogHandler _dialogHandler;

        public BaseDialogHandler DialogHandler
        {
            get { return _dialogHandler; }
            private set { _dialogHandler = value; }
        }

        private DialogType _dialogType;

        public DialogType DialogType
        {
            get { return _dialogType; }
            private set { _dialogType = value; }
        }

        private int _dialogSubType;

        public int DialogSubType
        {
            get { return _dialogSubType; }
            private set { _dialogSubType = value; }
        }

        /// <summary>
        /// Typed as object, so readers must cast it to the params type they expect. The constructor
        /// does not check it, so it may be null.
        /// </summary>
        private object _parameters;

        public object Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        #endregion
    }
}
