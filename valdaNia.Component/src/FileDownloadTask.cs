/*
 * Copies the file behind the browser's current location into a download folder, as one page step.
 * Execute resolves the current URL to a local file path and makes sure the host's download-dialog
 * and save-dialog parameters are marked handled, filling in defaults if either was not. It then
 * builds the output path from the save parameters, copies the file there and clears both handled
 * flags. A failed copy becomes a SaveAsException carrying the target path and the original
 * message.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;

internal sealed class FileDownloadTask : PageStep
{
  public override string GetName()
  {
    return StringTable.act(-1313141633);
  }

  protected override Regex CreatePattern()
  {
    return new Regex(StringTable.act(-1313114207), (RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant));
  }

  protected override void Execute()
  {
    string locationURL = MacroHost.GetInstance().GetBrowser().LocationURL;
    string filePath = ElementHelper.Resolve(locationURL);
    string ext = Path.GetExtension(filePath);
    // Path.ChangeExtension with null strips the extension, so "C:\x\report.pdf" gives ext ".pdf"
    // and name "report".
    string name = Path.ChangeExtension(Path.GetFileName(filePath), null);

    DialogHook dialog = MacroHost.GetInstance().GetDialogHook();
    DownloadDialogParams dialogParams = dialog.DialogSettings.Export();
    SaveDialogParams saveDialogParams = dialogParams.GetSaveParams();
    dialogParams.SetElevated(false);
    // Defaults are written only when at least one of the two parameter sets is not already
    // handled; otherwise any folder and file name already set are kept.
    if (!dialogParams.GetHandled() || !saveDialogParams.GetHandled())
    {
      dialogParams.SetHandled(true);
      dialogParams.SetAutoConfirm(true);
      dialogParams.SetKeepOpen(true);
      dialogParams.SetResult(DialogResult.OK);

      saveDialogParams.SetHandled(true);
      saveDialogParams.SetFolder(MacroHost.GetInstance().GetEventLog().GetDownloadFolder());
      saveDialogParams.SetFileName("$SAVED$");
      saveDialogParams.SetFormat(SaveAsFormat.Mht);
      saveDialogParams.SetResult(DialogResult.OK);
    }

    string finalPath = StringExtensions.BuildOutputPath(saveDialogParams.GetFolder(), saveDialogParams.GetFileName(), MacroHost.GetInstance().GetEventLog().GetDownloadFolder(), name, ext);

    try
    {
      File.Copy(filePath, finalPath, true);

      // The handled flags are cleared only after a successful copy; if the copy throws, they stay
      // set.
      dialogParams.SetHandled(false);
      saveDialogParams.SetHandled(false);
    }
    catch (System.Exception e)
    {
      throw new SaveAsException(this, string.Format(StringTable.act(-1313141682), finalPath, e.Message));
    }
  }
}
