/*
 * Holds the file format, file name and directory for a save dialog, whether the dialog's
 * most-recently-used list is kept, and the answer given, which is stored in this class's own
 * field. DownloadDialogParams nests one of these as its child settings, so the same type describes
 * a standalone save and the save step of a download.
 */
using System;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    [Serializable]
    public class SaveDialogParams : BaseDialogParams
    {
        SaveAsFormat fileFormat;
        public SaveAsFormat FileFormat
        {
            get { return this.fileFormat; }
            set { this.fileFormat = value; }
        }

        string fileName;
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        string directory;
        public string Directory
        {
            get { return this.directory; }
            set { this.directory = value; }
        }

        DialogResult dialogResult;
        public override DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set { this.dialogResult = value; }
        }

        /// <summary>
        /// Copied from the NoMru setting by MacroManager: the dialog's most-recently-used list is
        /// not to be kept.
        /// </summary>
        public bool NoMru { get; set; }

        public SaveDialogParams()
        {

        }
    }
}
