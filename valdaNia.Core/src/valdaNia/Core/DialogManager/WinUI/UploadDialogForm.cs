namespace valdaNia.Core.DialogManager.WinUI
{
    /// <summary>
    /// Hook dialog of the file upload dialog: the file to upload, or Cancel.
    /// </summary>
    public class UploadDialogForm : SaveDialogForm
    {
        public UploadDialogForm() : base("Choose File to Upload", "Upload file:", "&Open")
        {
        }
    }
}
