/*
 * Carries the settings and the outcome of a download dialog as one serializable object. It nests a
 * SaveDialogParams for the save step and adds flags for auto-closing and waiting, an algorithm and
 * checksum pair, and a pending flag. After construction, auto-close is on and the base constructor
 * has already set ShowHookDialog to true.
 */
using System;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    [Serializable]
    public class DownloadDialogParams : BaseDialogParams
    {
        SaveDialogParams childSaveDialogParams;
        public SaveDialogParams ChildSaveDialogParams
        {
            get { return this.childSaveDialogParams; }
            set { this.childSaveDialogParams = value; }
        }

        bool autoCloseDialog;
        public bool AutoCloseDialog
        {
            get { return this.autoCloseDialog; }
            set { this.autoCloseDialog = value; }
        }

        bool wait;
        public bool Wait
        {
            get { return this.wait; }
            set { this.wait = value; }
        }

        string algorithm;
        public string Algorithm
        {
            get { return this.algorithm; }
            set { this.algorithm = value; }
        }

        string checksum;
        public string Checksum
        {
            get { return this.checksum; }
            set { this.checksum = value; }
        }

        DialogResult dialogResult;
        public override DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set { this.dialogResult = value; }
        }

        bool downloadPending;
        public bool DownloadPending
        {
            get { return this.downloadPending; }
            set { this.downloadPending = value; }
        }

        public DownloadDialogParams()
        {
            // Created here so callers can fill in the save settings without a null check, though
            // the setter can still replace the object or clear it.
            this.ChildSaveDialogParams = new SaveDialogParams();
            this.AutoCloseDialog = true;
        }
    }
}
