/*
 * Implements CLEAR, which clears the browser cache, cookies and session cookies on a
 * BackgroundWorker. The calling thread waits through WaitHelper until the worker is no longer
 * busy.
 */
using valdaNia.Core.Helpers;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic.MacroCommands
{
    public partial class ClearCommand : Command
    {
        public override string Name { get { return "CLEAR"; } }

        protected override Regex Regex
        {
            get { return new Regex("CLEAR", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        protected override void DoPlay()
        {
            Exception ex = null;
            using (var bgWorker = new BackgroundWorker())
            {
                bgWorker.DoWork += ClearBgWorkerOnDoWork;
                bgWorker.RunWorkerAsync(this);
                MacroManager.Instance.WaitHelper.WaitUntil(() => !bgWorker.IsBusy, -1, true, true, true);
                if (ex != null)
                    throw ex;
            }
        }

        /// <summary>
        /// Runs on the worker thread with the command passed as its argument. An unexpected
        /// argument, or any exception from the cache helpers, is stored in args.Result rather than
        /// thrown, so nothing escapes the worker.
        /// </summary>
        private static void ClearBgWorkerOnDoWork(object sender, DoWorkEventArgs args)
        {
            if (!(args.Argument is ClearCommand))
            {
                args.Result = new ArgumentNullException("args");
                return;
            }
            try
            {
                UrlCacheHelper.ClearCacheAndCookies();
                UrlCacheHelper.ClearSessionCookies();
            }
            catch (Exception ex)
            {
                args.Result = ex;
                return;
            }
        }
    }
}
