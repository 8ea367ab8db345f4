using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Component.Properties;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;

/// <summary>
/// Handler for the file save dialog popping up when web browser attempts to save file.
/// </summary>
internal sealed class SaveDialogController : DialogHandlerBase
{
    /// <summary>
    /// Window messages and virtual-key codes sent to the file name box to simulate a typed space
    /// followed by a backspace.
    /// </summary>
    private const uint WM_KEYDOWN = 0x0100;
    private const uint WM_KEYUP = 0x0101;
    private const uint WM_CHAR = 0x0102;
    private const int VK_BACK = 0x08;
    private const int VK_SPACE = 0x20;
    /// <summary>
    /// lParam values for those key messages; the up variants set the top two bits, which mark the
    /// transition and previous key state.
    /// </summary>
    private const int SpaceKeyDownParam = 0x00390001;
    private const int SpaceKeyUpParam = unchecked((int)0xC0390001);
    private const int BackKeyDownParam = 0x000E0001;
    private const int BackKeyUpParam = unchecked((int)0xC00E0001);

    /// <summary>
    /// Initializes a new instance of the <see cref="SaveDialogController"/> class.
    /// </summary>
    /// <param name="nativeDialog">A WindowWrapper object of the native dialog.</param>
    /// <param name="parent">The parent DialogHook object that owns this handler.</param>
    public SaveDialogController(WindowWrapper nativeDialog, valdaNia.Core.DialogManager.Logic.DialogHook parent)
        : base(nativeDialog, parent)
    {
        SetDialogType(valdaNia.Core.DialogManager.Entities.Enums.DialogType.Save);

        //Generate dialog parameters.
        object dialogParams;

        // The save mode decides which settings supply the defaults; a download dialog takes its
        // save params from the download settings.
        switch (GetSaveMode())
        {
            case SaveMode.Standard:
            case SaveMode.SaveAs:
                dialogParams = parent.DialogSettings.GetSaveDialogParams();
                break;
            case SaveMode.Download:
                dialogParams = parent.DialogSettings.GetDownloadDialogSettings().GetSaveDialogParams();
                break;
            default:
                // Only reached if GetSaveMode returns a value outside the three known modes.
                throw new ArgumentException();
        }
        //Handle the dialog initialization.
        Hook().RaiseDialogShow(this, DialogType(), (int)GetSaveMode(), ref dialogParams);

        // Handlers of RaiseDialogShow may replace dialogParams; anything that is not
        // SaveDialogParams is stored as null.
        SetSaveDialogParams(dialogParams as SaveDialogParams);
    }

    /// <summary>
    /// Gets the type of the form used for this dialog.
    /// </summary>
    public override Type DialogFormType
    {
        get
        {
            if (GetSaveMode() == SaveMode.SaveAs)
            {
                return typeof(SaveAsForm);
            }
            return typeof(PrimarySaveView);
        }
    }

    /// <summary>
    /// Gets the save dialog initialization params.
    /// </summary>
    /// <returns>
    /// The <see cref="SaveDialogParams"/>.
    /// </returns>
    public SaveDialogParams GetDialogParams()
    {
        return DialogParams() as SaveDialogParams;
    }

    private void SetSaveDialogParams(SaveDialogParams value)
    {
        SetDialogParams(value);
    }

    /// <summary>
    /// Gets the save mode. It is detected on first use.
    /// </summary>
    public SaveMode GetSaveMode()
    {
        // A negative Flags value means the mode has not been detected yet; after the first call
        // the cached value is returned.
        if (Flags() < 0)
        {
            // Initialize the value
            SaveMode mode;
            // The return value is ignored, so a window that fails detection is cached as Standard.
            TryDetectDialogType(Window(), out mode);
            SetFlags((int)mode);
        }

        return (SaveMode)Flags();
    }

    /// <summary>
    /// Gets the save as dialog file path.
    /// </summary>
    public string GetFilePath()
    {
        ListControl control = new ListControl(FindFileNameControl());
        return control.GetText();
    }

    /// <summary>
    /// Sets the save as dialog file path.
    /// </summary>
    public void SetFilePath(string value)
    {
        ListControl control = new ListControl(FindFileNameControl());
        control.SetText(value);

        ListControl fileNameTextBox = control;
        // Lets the dialog process the new text before the extra key messages are sent.
        BrowserNavigator.PumpMessages(ApartmentFlags.None);
        // On the legacy platform, typing a space and deleting it makes the dialog register the
        // programmatic text change; the resulting text stays as set.
        if (EnvironmentCheck.IsLegacyPlatform())
        {
            NativeMethods.SendMessage(fileNameTextBox.Handle, WM_KEYDOWN, (IntPtr)VK_SPACE, (IntPtr)SpaceKeyDownParam);
            NativeMethods.SendMessage(fileNameTextBox.Handle, WM_CHAR, (IntPtr)VK_SPACE, (IntPtr)SpaceKeyDownParam);
            NativeMethods.SendMessage(fileNameTextBox.Handle, WM_KEYUP, (IntPtr)VK_SPACE, (IntPtr)SpaceKeyUpParam);
            NativeMethods.SendMessage(fileNameTextBox.Handle, WM_KEYDOWN, (IntPtr)VK_BACK, (IntPtr)BackKeyDownParam);
            NativeMethods.SendMessage(fileNameTextBox.Handle, WM_CHAR, (IntPtr)VK_BACK, (IntPtr)BackKeyDownParam);
            NativeMethods.SendMessage(fileNameTextBox.Handle, WM_KEYUP, (IntPtr)VK_BACK, (IntPtr)BackKeyUpParam);
        }
    }

    /// <summary>
    /// Gets the selected file type index.
    /// </summary>
    public int GetFormatIndex()
    {
        ListControl comboBox = new ListControl(FindFormatControl());
        return comboBox.GetSelectedIndex();
    }

    /// <summary>
    /// Sets the selected file type index.
    /// </summary>
    public void SetFormatIndex(int value)
    {
        ListControl dialogControl = new ListControl(FindFormatControl());
        dialogControl.SelectRow(value);
    }

    /// <summary>
    /// Checks whether the native dialog is a save dialog that can be handled.
    /// </summary>
    /// <param name="nativeDialog">
    /// A WindowWrapper object of the native dialog.
    /// </param>
    /// <returns>
    /// <c>true</c> if the dialog is a save dialog.
    /// </returns>
    public static bool IsSaveSupported(WindowWrapper nativeDialog)
    {
        WindowWrapper nativeDialog1 = nativeDialog;
        SaveMode saveMode;
        return TryDetectDialogType(nativeDialog1, out saveMode);
    }

    private static bool TryDetectDialogType(WindowWrapper nativeDialog, out SaveMode saveMode)
    {
        saveMode = SaveMode.Standard;

        // Control ids that every save dialog of this platform must contain; 1 and 2 are the
        // confirm and cancel buttons pressed later.
        int[] saveDialogControlIds = EnvironmentCheck.IsLegacyPlatform()
                                         ? new int[] { 1, 2, 1091, 1092, 1093, 1120, 1095, 1038 }
                                         : new int[] { 1, 2, 1148, 1136, 1137, 1184 };
        if (!nativeDialog.HasControls(saveDialogControlIds))
        {
            return false;
        }

        WindowWrapper saveDlg = new WindowWrapper(nativeDialog.GetRootHandle());
        DialogState2 state;
        // Download detection is checked against the root window first, so a download dialog is
        // never classified as SaveAs.
        if (DownloadDialogHandler.TryDetectDialogType(saveDlg, out state))
        {
            saveMode = SaveMode.Download;
            return true;
        }

        if (EnvironmentCheck.IsLegacyPlatform())
        {
            // Fewer matching controls than the threshold (3 legacy, 4 otherwise) is taken to mean
            // the simpler SaveAs layout.
            if (GetMatchesCount(nativeDialog) < 3)
            {
                saveMode = SaveMode.SaveAs;
            }
        }
        else if (GetMatchesCount(nativeDialog) < 4)
        {
            saveMode = SaveMode.SaveAs;
        }
        return true;
    }

    /// <summary>
    /// Converts the <see cref="SaveAsFormat"/> enum value into appropriate string.
    /// </summary>
    /// <param name="saveFormat">
    /// The save as format.
    /// </param>
    /// <returns>
    /// The relevant string value of the enum value.
    /// </returns>
    /// <exception cref="InvalidEnumArgumentException">Throws the exception if <paramref name="saveFormat"/> value is invalid.</exception>
    public static string GetFormatName(SaveAsFormat saveFormat)
    {
        switch (saveFormat)
        {
            case SaveAsFormat.Cpl:
                return Resources.SaveDialogHook_FormatAsString_Web_Complete;
            case SaveAsFormat.Mht:
                return Resources.SaveDialogHook_FormatAsString_Web_Archive__single__file_;
            case SaveAsFormat.Htm:
                return Resources.SaveDialogHook_FormatAsString_Web_Page__HTML_only_;
            case SaveAsFormat.Txt:
                return Resources.SaveDialogHook_FormatAsString_Text_File;
            // UseDefault maps to the same name as Htm.
            case SaveAsFormat.UseDefault:
                return Resources.SaveDialogHook_FormatAsString_Web_Page__HTML_only_;
            default:
                throw new InvalidEnumArgumentException(Resources.SaveDialogHook_FormatAsString_Invalid_format_specified_, (int)saveFormat, typeof(SaveAsFormat));
        }
    }

    /// <summary>
    /// Shows the form if needed. Overridden from <see cref="DialogHandlerBase"/> base class.
    /// </summary>
    protected override void ShowFormIfNeeded()
    {
        // Briefly setting the folder and then restoring the original name, with pauses between
        // steps, leaves the name unchanged while the dialog shows the target folder.
        System.Threading.Thread.Sleep(100);
        string savedFncontrolValue = GetFilePath();
        System.Threading.Thread.Sleep(100);
        SetFilePath(GetDialogParams().GetFolder());
        System.Threading.Thread.Sleep(100);
        SetFilePath(savedFncontrolValue);
        System.Threading.Thread.Sleep(100);
        bool persistent = GetDialogParams().GetPersistent();
        // SaveAs and Download dialogs are forced persistent only while the form is shown; the
        // finally block restores the previous value even if showing throws.
        if (GetSaveMode() == SaveMode.SaveAs || GetSaveMode() == SaveMode.Download)
        {
            GetDialogParams().SetPersistent(true);
        }
        try
        {
            base.ShowFormIfNeeded();
        }
        finally
        {
            GetDialogParams().SetPersistent(persistent);
        }
        // The SaveAs persistent flag is cleared after every dialog, so it lasts for one dialog
        // only.
        Hook().DialogSettings.GetSaveAsDialogParams().SetPersistent(false);
    }

    /// <summary>
    /// Completes the dialog. Overriden from <see cref="DialogHandlerBase"/> base class.
    /// </summary>
    protected override void CompleteDialog()
    {
        if (GetDialogParams().GetHandled())
        {
            RunDialog();
        }
        else if (Hook().MacroManager.GetAutomationHost().IsMacroRunning())
        {
            GetDialogParams().SetResult(System.Windows.Forms.DialogResult.Cancel);
            PressButtonForResult(GetDialogParams().GetResult(), 1, 2);
            Thread.Sleep(100);
            return;
        }
        GetDialogParams().SetHandled(false);
    }

    /// <summary>
    /// Fills in the save dialog and confirms it.
    /// </summary>
    protected override void RunDialog()
    {
        try
        {
            // Wait at least 100ms after setting focus to the dialog, otherwise the first command may not work in WIN7
            System.Threading.Thread.Sleep(100);

            // Set save as type dropdown selection
            if (GetDialogParams().GetFormat() != SaveAsFormat.UseDefault)
            {
                // The format enum value is used directly as the row index in the file type combo
                // box, so enum order must match the dialog's row order.
                SetFormatIndex((int)GetDialogParams().GetFormat());
                System.Threading.Thread.Sleep(100);
            }

            if (string.IsNullOrEmpty(GetDialogParams().GetFileName()))
                throw new EngineException2("File extension is not set");
            string extension = Path.GetExtension(GetFilePath());
            string pathWithoutExtension = Path.ChangeExtension(GetFilePath(), null);
            // Only Standard mode derives an extension from the format; SaveAs and Download keep an
            // empty extension.
            if (string.IsNullOrEmpty(extension))
            {
                if (GetSaveMode() == SaveMode.Standard)
                {
                    string tryExtension = FormatAsExtension(GetDialogParams().GetFormat());
                    extension = tryExtension;
                }
            }
            string finalPath = StringExtensions.BuildOutputPath(GetDialogParams().GetFolder(), GetDialogParams().GetFileName(), Hook().MacroManager.GetEventLog().GetDownloadFolder(), pathWithoutExtension, extension);

            // SaveAs dialogs skip the backup, so an existing file there is left to the dialog's
            // own overwrite handling.
            if (GetSaveMode() != SaveMode.SaveAs)
            {
                BackupFileBeforeSaving(finalPath);
            }

            GetDialogParams().SetFileName(finalPath);

            // Retries up to 10 times, about one second, because the dialog can ignore or alter the
            // first write.
            for (int i = 0; i < 10; i++)
            {
                SetFilePath(finalPath);
                System.Threading.Thread.Sleep(100);
                if (GetFilePath() == finalPath)
                    break;
            }
            // Only the file name part is compared, ignoring case, since the dialog may show the
            // folder differently from finalPath.
            bool fileNameCorrect = StringExtensions.EqualsIgnoreCase(Path.GetFileName(GetFilePath()), Path.GetFileName(finalPath));
            if (!fileNameCorrect)
            {
                throw new EngineException2("File name mismatch." + string.Format("\r\nResult file: '{0}'\r\nExpected: '{1}'", GetFilePath(), finalPath), -1440);
            }
        }
        finally
        {
            // Runs even after an exception, so the dialog is always closed with the stored result
            // (button 1 confirms, 2 cancels).
            PressButtonForResult(GetDialogParams().GetResult(), 1, 2);
            Thread.Sleep(100);
        }
    }

    /// <summary>
    /// Backups the existant file before saving, marks it with .~old extension
    /// </summary>
    /// <param name="path">Full file path</param>
    private void BackupFileBeforeSaving(string path)
    {
        if (!File.Exists(path))
            return;

        string backupPath = Path.ChangeExtension(path, Resources.SaveDialogHook_BackupFileBeforeSaving__old);
        try
        {
            // An existing backup is deleted first; any failure is swallowed.
            if (File.Exists(backupPath))
                File.Delete(backupPath);
            File.Move(path, backupPath);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Gets the file type names offered by the dialog.
    /// </summary>
    /// <returns>
    /// The collection of file type names.
    /// </returns>
    public IEnumerable<string> GetFileNames()
    {
        try
        {
            ListControl control;
            // Polls every 100 ms until the combo box has rows; returns empty if the dialog closes
            // first, and has no timeout of its own.
            while (true)
            {
                if (!Window().Exists())
                    return new string[0];

                control = new ListControl(FindFormatControl());
                if (control.GetRowCount() > 0)
                {
                    break;
                }
                Thread.Sleep(100);
            }
            return control.EnumerateRows();
        }
        catch (Exception ex)
        {
            throw new EngineException2("Failed to get dialog controls", ex);
        }
    }

    /// <summary>
    /// Returns the name of the extension of the given file type.
    /// </summary>
    /// <param name="fileType">Selected dialog file type.</param>
    /// <returns></returns>
    private string FormatAsExtension(SaveAsFormat fileType)
    {
        string resultString = string.Empty;
        switch (fileType)
        {
            case SaveAsFormat.Cpl:
            case SaveAsFormat.Htm:
                resultString = Resources.SaveDialogHook_FormatAsExtension_html;
                break;
            case SaveAsFormat.Mht:
                resultString = Resources.SaveDialogHook_FormatAsExtension_mht;
                break;
            case SaveAsFormat.Txt:
                resultString = Resources.SaveDialogHook_FormatAsExtension_txt;
                break;
        }

        return resultString;
    }

    #region Methods

    /// <summary>
    /// Waits for the save as dialog file name control and returns its handle.
    /// </summary>
    /// <returns></returns>
    private IntPtr FindFileNameControl()
    {
        MacroHost host = Hook().MacroManager;
        IntPtr control = IntPtr.Zero;
        // Each lookup polls until a handle is found or the dialog timeout ends; a timeout leaves
        // IntPtr.Zero.
        if (GetDialogParams().GetAppendExtension())
        {
            host.GetEventRouter().WaitUntil(() => (control = FindFileNameEdit()) != IntPtr.Zero, host.GetAutomationHost().GetDialogTimeout(), false, false);
        }
        else
        {
            host.GetEventRouter().WaitUntil(() => (control = FindControl(1148, 1)) != IntPtr.Zero, host.GetAutomationHost().GetDialogTimeout(), false, false);
        }
        return control;
    }

    /// <summary>
    /// Returns saveas dialog file name text box reference.
    /// </summary>
    /// <returns></returns>
    private IntPtr FindFileNameEdit()
    {
        IntPtr control = IntPtr.Zero;
        // SaveAs dialogs can expose the edit directly by id 1152; otherwise it is found through
        // the labelled container.
        if (GetSaveMode() == SaveMode.SaveAs)
        {
            control = Window().GetChildById(1152);
            if (control != IntPtr.Zero)
            {
                return control;
            }
        }

        var saveDlg = new WindowWrapper(Window().FindChildWindow(IntPtr.Zero, Resources.SaveDialogHook_DialogNamesTextboxNames_File_name, null));
        control = saveDlg.FindChildByClass(Resources.SaveDialogHook_DialogNamesTextboxEdit_Edit, 1);
        return control;
    }

    /// <summary>
    /// Waits for the dialog file type combobox and returns its handle.
    /// </summary>
    /// <returns></returns>
    private IntPtr FindFormatControl()
    {
        MacroHost host = Hook().MacroManager;
        IntPtr control = IntPtr.Zero;
        // The combo box is the first or second control of its class depending on the
        // AppendExtension setting.
        int index = GetDialogParams().GetAppendExtension() ? 1 : 2;
        host.GetEventRouter().WaitUntil(() => (control = FindControl(1136, index)) != IntPtr.Zero, host.GetAutomationHost().GetDialogTimeout(), false, false);
        return control;
    }

    /// <summary>
    /// Gets a dialog control by class and index or by its control id.
    /// </summary>
    /// <returns></returns>
    private IntPtr FindControl(int controlId, int index)
    {
        // On the legacy platform, lookup by class and index is tried first and the control id is
        // the fallback.
        if (EnvironmentCheck.IsLegacyPlatform())
        {
            var saveDlg = new WindowWrapper(Window().FindChildWindow(IntPtr.Zero, Resources.SaveDialogHook_DialogNamesTextboxNames_File_name, null));
            IntPtr control = saveDlg.FindChildByClass(Resources.SaveDialogHook_saveDialogClass_item_2_Class, index);
            if (control != IntPtr.Zero)
            {
                return control;
            }
        }
        return Window().GetChildById(controlId);
    }

    /// <summary>
    /// Gets the number of controls that match given class names.
    /// </summary>
    /// <param name="saveDialog">
    /// A WindowWrapper object of the native dialog.
    /// </param>
    /// <returns>
    /// The matches count.
    /// </returns>
    private static int GetMatchesCount(WindowWrapper saveDialog)
    {
        // The count mixes direct children and shell view descendants; TryDetectDialogType's
        // thresholds depend on this exact sum.
        int matchesCount = saveDialog.CountChildren(Resources.SaveDialogHook_saveDialogClass_item_2_Class);
        matchesCount += saveDialog.CountChildren(Resources.SaveDialogHook_GetMatchesCount_sdk);
        if (EnvironmentCheck.IsLegacyPlatform())
        {
            var sdk = new WindowWrapper(saveDialog.FindChildWindow(IntPtr.Zero, Resources.SaveDialogHook_DialogNamesTextboxNames_File_name, null));
            sdk = new WindowWrapper(sdk.FindChildWindow(IntPtr.Zero, Resources.SaveDialogHook_DefaultFolderClassNames_SHELLDLL_DefView2, null));

            if (sdk.Handle != System.IntPtr.Zero)
                matchesCount += sdk.CountDescendants(Resources.SaveDialogHook_saveDialogClass_item_2_Class);
        }
        else
        {
            var shellDlg = new WindowWrapper(saveDialog.FindChildWindow(IntPtr.Zero, Resources.SaveDialogHook_saveDialogClass_item_0_specific_class_SHELLDLL_DefView, null));
            if (shellDlg.Handle != System.IntPtr.Zero)
                matchesCount += shellDlg.CountChildren(Resources.SaveDialogHook_saveDialogClass_item_2_Class);
        }

        return matchesCount;
    }

    #endregion Methods
}
