/*
 * Runs browser actions on the shared MacroManager.Instance and, while it is in Record mode,
 * appends the matching macro command to its Recorder. Back, forward and refresh each wait until
 * the page has loaded before anything is recorded. A MacroPlaybackException is swallowed and
 * counts as success. Clearing the cache, printing and saving the page record their command without
 * checking the mode. The comment dialog only opens while recording.
 */
using System;
using System.Windows.Forms;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.WinUI.Common.Helpers
{
    /// <summary>
    /// UI Helper
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Navigates the forward.
        /// </summary>
        public static bool NavigateForward()
        {
            // Starts true, and only a COMException from the browser sets it to false, so that is
            // the only failure the caller sees.
            var result = true;

            try
            {
                MacroManager.Instance.WebBrowser.GoForward();
                MacroManager.Instance.WaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                result = false;
            }
            catch (MacroPlaybackException)
            {
            }

            // A MacroPlaybackException leaves result true, so that navigation is still recorded. A
            // COMException blocks both the recording and a true return.
            if (result && MacroManager.Instance.Mode == PlayRecordMode.Record)
            {
                MacroManager.Instance.Recorder.AddCustomCommand(new ForwardCommand());
            }

            return result;
        }

        /// <summary>
        /// Navigates the back.
        /// </summary>
        public static bool NavigateBack()
        {
            var result = true;

            try
            {
                MacroManager.Instance.WebBrowser.GoBack();
                MacroManager.Instance.WaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                result = false;
            }
            catch (MacroPlaybackException)
            {
            }

            if (result && MacroManager.Instance.Mode == PlayRecordMode.Record)
            {
                MacroManager.Instance.Recorder.AddCustomCommand(new BackCommand());
            }

            return result;
        }

        /// <summary>
        /// Adds a comment to macro.
        /// </summary>
        public static void AddComment()
        {
            // Outside recording, no dialog is shown and nothing is added.
            if (!MacroManager.Instance.IsRecording())
            {
                return;
            }

            var form = new InputDialog();
            form.SetTitle("Insert Comment");
            form.SetMessage("Enter your comment below:");
            form.SetOkEnabled(true);
            form.ShowDialog();

            // A cancelled dialog adds no command.
            if (!form.IsConfirmed())
            {
                return;
            }

            string comment = form.GetCurrentText();

            var cmd = new CommentCommand(comment);
            MacroManager.Instance.Recorder.AddCustomCommand(cmd);
        }

        /// <summary>
        /// Refreshes the page.
        /// </summary>
        public static void RefreshPage()
        {
            // Set only in the general catch below, so a successful refresh or a
            // MacroPlaybackException always records a real RefreshCommand.
            var isFTP = false;

            try
            {
                MacroManager.Instance.WebBrowser.Refresh();
                MacroManager.Instance.WaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);
            }
            catch (MacroPlaybackException)
            {
            }
            catch (Exception)
            {
                // Any other failure is flagged only if it leaves the browser uninitialized.
                // Otherwise the refresh is still recorded normally.
                isFTP = MacroManager.Instance.WebBrowser.ReadyState == SHDocVw.tagREADYSTATE.READYSTATE_UNINITIALIZED;
            }

            if (MacroManager.Instance.Mode == PlayRecordMode.Record)
            {
                var refreshCommand = new RefreshCommand();
                // A flagged refresh is recorded as a comment holding the command's text, so
                // playback will not run it as a refresh.
                if (isFTP)
                {
                    MacroManager.Instance.Recorder.AddCustomCommand(new CommentCommand(refreshCommand.ToString()));
                }
                else
                {
                    MacroManager.Instance.Recorder.AddCustomCommand(refreshCommand);
                }
            }
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        /// <param name="control">The control.</param>
        public static void ClearCache(Control control)
        {
            // Cancel returns before anything is recorded or cleared.
            if (MessageBox.Show("This will clear all cached information stored by Internet Explorer.\nDo you want to continue?", AssemblyHelper.AssemblyProduct, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

            control.Cursor = Cursors.WaitCursor;
            try
            {
                // The command is recorded before the clear runs. The finally block restores the
                // cursor even if clearing throws.
                MacroManager.Instance.Recorder.AddCustomCommand(new ClearCommand());
                UrlCacheHelper.ClearCacheAndCookies();
            }
            finally
            {
                control.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Prints the page.
        /// </summary>
        public static void PrintPage()
        {
            // Recorded before the dialog opens, so it stays in the macro even when the dialog
            // cannot be shown.
            MacroManager.Instance.Recorder.AddCustomCommand(new PrintCommand());

            try
            {
                PrintCommand.ShowPrintDialog();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                MessageBox.Show("Unable to open print dialog.", AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Saves the page.
        /// </summary>
        public static void SavePage()
        {
            // The folder is concatenated directly, so it must end in a separator: "C:\Shots\"
            // gives "C:\Shots\SAVEAS.PNG". Only a command is recorded here, no file is written.
            string location = string.Format("{0}SAVEAS.PNG", MacroManager.Instance.Options.DefaultFolderScreenshots);
            MacroManager.Instance.Recorder.AddCustomCommand(new ScreenshotCommand(location));
        }
    }
}
