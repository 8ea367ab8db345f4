/*
 * Saves the browser page or the collected extract data according to a format word taken from the
 * script line. Execute picks one of five paths by that word: a screenshot, page text written with
 * a StreamWriter, page HTML written through IPersistFile, extract values appended as CSV, or the
 * browser's own Save As command with the dialog hook pre-filled to answer it. The three getters
 * read, decode, expand and cache the script values. The direct text and HTML writers fall back to
 * the dialog path if their write fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;
using mshtml;
using SHDocVw;

/// <summary>
/// Saves the current page or the extracted data to a folder without showing the file save dialog.
/// </summary>
internal sealed class SaveAsAction : PageStep
{
  #region Fields

  /// <summary>
  /// The cached values are checked with IsNullOrEmpty, so a value that expands to an empty string
  /// is read and expanded again on every call.
  /// </summary>
  private string
    fileFormat;
  private string
    targetDirectory;
  private string
    fileName;

  #endregion

  #region Properties

  public override string GetName()
  {
    return StringTable.act(-1313141300);
  }

  protected override Regex CreatePattern()
  {
    return new Regex(
      StringTable.act(-1313141311),
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
  }

  public string GetFileFormat()
  {
    if (string.IsNullOrEmpty(fileFormat))
    {
      fileFormat =
        GetMatchGroups()[StringTable.act(-1313118972)].Value ?? string.Empty;
      fileFormat =
        MacroHost.GetInstance().GetAutomationHost().akc().afp(fileFormat, false);
      fileFormat =
        fileFormat.ToLowerInvariant();
    }
    return fileFormat;
  }

  public string GetTargetDirectory()
  {
    // Besides resolving the folder, this creates it. Because every output path is built through
    // this getter, the folder exists before any writer opens a file.
    if (string.IsNullOrEmpty(targetDirectory))
    {
      targetDirectory =
        GetMatchGroups()[StringTable.act(-1313143394)].Value ?? string.Empty;
      targetDirectory =
        StringExtensions.DecodeRegexPattern(targetDirectory, false);
      targetDirectory =
        MacroHost.GetInstance().GetAutomationHost().akc().afp(targetDirectory, false);
      // The special table string redirects the save into the event log's folder.
      if (targetDirectory == StringTable.act(-1313127842))
      {
        targetDirectory =
          MacroHost.GetInstance().GetEventLog().bgl();
      }
      try
      {
        Directory.CreateDirectory(targetDirectory);
      }
      catch (Exception)
      {
        // Any failure to create the folder is reported with the folder name in the message.
        throw new SaveAsException(
          this,
          string.Format(StringTable.act(-1313141458), targetDirectory));
      }
    }
    return targetDirectory;
  }

  public string GetFileName()
  {
    if (string.IsNullOrEmpty(fileName))
    {
      fileName =
        GetMatchGroups()[StringTable.act(-1313143405)].Value ?? string.Empty;
      fileName =
        StringExtensions.DecodeRegexPattern(fileName, false);
      fileName =
        MacroHost.GetInstance().GetAutomationHost().akc().afp(fileName, false);
      // The name is checked only after expansion, so characters produced by macros are caught too.
      if (StringExtensions.HasInvalidPathChars(fileName))
      {
        throw new ScriptException(
          string.Format(StringTable.act(-1313143450), fileName));
      }
    }
    return fileName;
  }

  #endregion

  #region Methods

  private void SaveText()
  {
    WebBrowserClass browser =
      MacroHost.GetInstance().GetBrowser();
    SaveAsFormat format =
      ParseFormat(GetFileFormat());
    // The path combines folder, file name, fallback folder, page title and lower-cased extension;
    // the page title is passed only here and in SaveHtml.
    string path =
      StringExtensions.BuildOutputPath(
        GetTargetDirectory(),
        GetFileName(),
        MacroHost.GetInstance().GetEventLog().bgl(),
        BrowserDocuments.GetPageTitle(browser),
        GetFileFormat().ToLowerInvariant());
    // The document is read only after the browser has finished loading, so innerText reflects the
    // finished page.
    MacroHost.GetInstance().GetEventRouter().WaitForBrowser(browser);

    IHTMLDocument3 document;
    IHTMLElement element;
    try
    {
      document =
        (IHTMLDocument3)BrowserDocuments.GetBrowserDocument(browser);
      element =
        document.documentElement;
    }
    catch (Exception)
    {
      // Not reaching the document is treated as fatal with code -1900, the same error
      // SaveWithDialog raises for its COM failure.
      throw new SaveAsException(this, StringTable.act(-1313144720), -1900, true);
    }

    try
    {
      // The file is overwritten, not appended. If writing fails, the dialog-based save is tried
      // instead.
      using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
      {
        writer.Write(element.innerText);
      }
    }
    catch (Exception)
    {
      SaveWithDialog(GetTargetDirectory(), GetFileName(), format);
    }
  }

  private void SaveHtml()
  {
    WebBrowserClass browser =
      MacroHost.GetInstance().GetBrowser();
    SaveAsFormat format =
      ParseFormat(GetFileFormat());
    string path =
      StringExtensions.BuildOutputPath(
        GetTargetDirectory(),
        GetFileName(),
        MacroHost.GetInstance().GetEventLog().bgl(),
        BrowserDocuments.GetPageTitle(browser),
        GetFileFormat().ToLowerInvariant());
    MacroHost.GetInstance().GetEventRouter().WaitForBrowser(
      MacroHost.GetInstance().GetBrowser());

    try
    {
      // If the document does not implement IPersistFile the cast yields null, and the resulting
      // NullReferenceException is caught, so the dialog-based save runs instead.
      IPersistFile persistFile =
        (object)BrowserDocuments.GetBrowserDocument(browser) as IPersistFile;
      persistFile.Save(path, false);
    }
    catch (Exception)
    {
      SaveWithDialog(GetTargetDirectory(), GetFileName(), format);
    }
  }

  private void SaveExtract()
  {
    ExecutionContext context =
      MacroHost.GetInstance().GetAutomationHost();
    // Nothing is written when no extract values are pending.
    if (context.amp().Count > 0)
    {
      string path =
        StringExtensions.BuildOutputPath(
          GetTargetDirectory(),
          GetFileName(),
          MacroHost.GetInstance().GetEventLog().bgl(),
          StringTable.act(-1313141501),
          GetFileFormat());

      // An existing file first gets a newline so the new block starts on its own line.
      if (File.Exists(path))
      {
        using (StreamWriter writer = new StreamWriter(path, true, Encoding.UTF8))
        {
          writer.Write(Environment.NewLine);
        }
      }

      List<string> values =
        new List<string>();
      foreach (string value in context.amp())
      {
        values.Add(
          context.alx()
            ? SplitExtractData(value, valdaNia.Core.Settings.Default.UseRegionalSettings)
            : value);
      }

      // Several values become one CSV line; a single value is written as it is, already split into
      // rows when alx() holds.
      string text =
        values.Count > 1
          ? StringExtensions.JoinCsvValues(values, valdaNia.Core.Settings.Default.UseRegionalSettings)
          : values[0];
      using (StreamWriter writer = new StreamWriter(path, true, Encoding.UTF8))
      {
        writer.Write(text);
      }
      // Clearing after the write keeps the same values from being appended again by the next save.
      context.amp().Clear();
    }
  }

  private void SaveWithDialog(
    string folder,
    string file,
    SaveAsFormat format)
  {
    DialogHook hook =
      MacroHost.GetInstance().GetDialogHook();
    SaveDialogParams saveParams =
      hook.DialogSettings.dpt();
    // Handled and Result OK make the hook answer the Save As dialog with this folder, name and
    // format instead of showing it.
    saveParams.SetHandled(true);
    saveParams.SetFolder(folder);
    saveParams.SetFileName(file);
    saveParams.SetFormat(format);
    saveParams.SetResult(System.Windows.Forms.DialogResult.OK);
    try
    {
      if (hook.SaveDialogWatcher != null)
      {
        hook.SaveDialogWatcher.aff();
      }
      ExecuteSave();
    }
    catch (COMException ex)
    {
      // This one COM error code becomes the same fatal SaveAsException used by SaveText; every
      // other COM error is rethrown unchanged.
      if (ex.ErrorCode == -2147221248)
      {
        throw new SaveAsException(this, StringTable.act(-1313144720), -1900, true);
      }
      throw;
    }
    finally
    {
      // Handled is reset even when the save throws, so these params do not stay marked as handled
      // for later dialogs.
      saveParams.SetHandled(false);
    }
  }

  private SaveAsFormat ParseFormat(string type)
  {
    if (type != null)
    {
      // Htm and Txt each accept two format strings; Execute routes one of each through this
      // mapping and writes the other directly.
      if (type == StringTable.act(-1313141487))
      {
        return SaveAsFormat.Cpl;
      }
      if (type == StringTable.act(-1313125291))
      {
        return SaveAsFormat.Mht;
      }
      if (type == StringTable.act(-1313141529) ||
        type == StringTable.act(-1313125281))
      {
        return SaveAsFormat.Htm;
      }
      if (type == StringTable.act(-1313143967) ||
        type == StringTable.act(-1313125333))
      {
        return SaveAsFormat.Txt;
      }
    }
    // Both a null and an unknown format string end here.
    throw new ScriptException(StringTable.act(-1313141510));
  }

  private string SplitExtractData(string data, bool useRegionalSettings)
  {
    string result = null;
    // Data is treated as a table only if it contains the row or the cell separator; otherwise it
    // is returned unchanged, null included.
    if (data != null &&
      (data.Contains(StringTable.act(-1313141569)) || data.Contains(StringTable.act(-1313141617))))
    {
      string[] rows =
        data.Split(new string[] { StringTable.act(-1313141569) }, StringSplitOptions.None);
      foreach (string row in rows)
      {
        string[] cells =
          row.Split(new string[] { StringTable.act(-1313141617) }, StringSplitOptions.None);
        // Each row becomes one CSV line ending in a newline, so two rows of two cells give two
        // lines.
        result =
          result + StringExtensions.JoinCsvValues(cells, useRegionalSettings) + Environment.NewLine;
      }
      return result;
    }
    result = data;
    return result;
  }

  public static void ExecuteSave()
  {
    bool completed;
    DialogHook hook =
      MacroHost.GetInstance().GetDialogHook();
    // While recording, the target folder is forced to the event log's folder.
    if (MacroHost.GetInstance().GetBrowserState() == BrowserState.Recording)
    {
      SaveDialogParams saveParams =
        hook.DialogSettings.dpt();
      saveParams.SetFolder(MacroHost.GetInstance().GetEventLog().bgl());
    }

    completed = false;
    // The lambda sets a local flag, and WaitUntil polls that flag to learn when the hooked dialog
    // has closed.
    EventHandler<DialogClosedEventArgs> onDialogClosed =
      (sender, args) => completed = true;
    // The handler is attached before ExecWB, so a close that happens during the call is not
    // missed.
    hook.DialogClosed += onDialogClosed;
    try
    {
      WebBrowserClass browser =
        MacroHost.GetInstance().GetBrowser();
      object input = Missing.Value;
      object output = Missing.Value;
      browser.ExecWB(
        OLECMDID.OLECMDID_SAVEAS,
        OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
        ref input,
        ref output);
      BrowserNavigator navigator =
        MacroHost.GetInstance().GetEventRouter();
      // The wait is limited by the automation host's ako() value.
      navigator.WaitUntil(
        () => completed,
        MacroHost.GetInstance().GetAutomationHost().ako(),
        false,
        true);
    }
    finally
    {
      // Removing the handler keeps the next call's flag from being set by a stale subscription.
      hook.DialogClosed -= onDialogClosed;
    }
  }

  protected override void Execute()
  {
    string type = GetFileFormat();
    if (type != null)
    {
      // The screenshot check runs before the format mapping, so these two strings never reach
      // ParseFormat.
      if (type == StringTable.act(-1313141632) ||
        type == StringTable.act(-1313119732))
      {
        ScreenshotSaver.SaveScreenshot(
          GetFileFormat(),
          GetTargetDirectory(),
          GetFileName(),
          StringTable.act(-1313141656));
        return;
      }
      if (type == StringTable.act(-1313125333))
      {
        SaveText();
        return;
      }
      if (type == StringTable.act(-1313125281))
      {
        SaveHtml();
        return;
      }
      if (type == StringTable.act(-1313143967) ||
        type == StringTable.act(-1313141529) ||
        type == StringTable.act(-1313125291) ||
        type == StringTable.act(-1313141487))
      {
        SaveAsFormat format =
          ParseFormat(GetFileFormat());
        SaveWithDialog(GetTargetDirectory(), GetFileName(), format);
        return;
      }
      if (type == StringTable.act(-1313141610))
      {
        SaveExtract();
        return;
      }
    }
    // A null or unmatched format fails with the same message ParseFormat uses.
    throw new ScriptException(StringTable.act(-1313141510));
  }

  #endregion
}
