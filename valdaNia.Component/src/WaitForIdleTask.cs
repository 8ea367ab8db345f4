/*
 * Runs BrowserActivity.DoAllClose and then DoAllCancel on a background worker, while the calling
 * thread waits through the event router with no time limit until the worker is no longer busy.
 * Exceptions in the worker are stored in e.Result instead of being thrown, and Execute does not
 * rethrow them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;

internal sealed class WaitForIdleTask : PageStep
{
  public override string GetName()
  {
    return StringTable.act(-1313114187);
  }

  protected override Regex CreatePattern()
  {
    return new Regex(StringTable.act(-1313114207), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
  }

  protected override void Execute()
  {
    BackgroundWorker worker = new BackgroundWorker();

    try
    {
      worker.DoWork += new DoWorkEventHandler(GroupExecute);
      worker.RunWorkerAsync(this);
      MacroHost.GetInstance().GetEventRouter().WaitUntil(() => { return !worker.IsBusy; }, Timeout.Infinite, true, true);
    }
    finally
    {
      // The finally block disposes the worker even when the wait throws.
      if (worker != null) { worker.Dispose(); }
    }
  }

  private static void GroupExecute(object sender, DoWorkEventArgs e)
  {
    WaitForIdleTask command = e.Argument as WaitForIdleTask;
    // The argument is the task passed to RunWorkerAsync. Any other value stores an exception as
    // the result and skips the close and cancel calls.
    if (command == null) { e.Result = new ArgumentNullException("stopCommand"); return; }

    try
    {
      BrowserActivity.DoAllClose();
      BrowserActivity.DoAllCancel();
    }
    catch (System.Exception eError) { e.Result = eError; return; }
  }
}
