namespace valdaNia.Core.Helpers
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;


    using valdaNia.Core.Logic;

    /// <summary>
    /// Writes the named timers of the current run as CSV lines appended to a per-script file; holds
    /// no state besides the header switch.
    /// </summary>
    public static class StopwatchLogger
    {
        public static bool OmitHeader { get; set; }
        public static string StopwatchFileName
        {
            get
            {
                // When the stopwatch folder is set to the literal "%BROWSERPATH%", no file name is
                // produced and nothing is written.
                if (StringUtils.EqualsNoCase(MacroManager.Instance.Directories.FolderStopwatch, "%BROWSERPATH%"))
                    return null;

                MacroPlayer player = MacroManager.Instance.Player;
                if (player.CurrentMacro == null)
                    return null;

                string stopwatchFile = player.StopwatchFile;
                // With no explicit file, the name comes from the script, e.g. "login.iim" gives
                // "login_stopwatch.csv" in the stopwatch folder.
                if (string.IsNullOrEmpty(stopwatchFile))
                {
                    string macroName = Path.GetFileNameWithoutExtension(player.CurrentMacro.Name);
                    stopwatchFile = Path.Combine(MacroManager.Instance.Directories.FolderStopwatch, string.Format("{0}_stopwatch.csv", macroName));
                }
                else
                {
                    if (!Path.IsPathRooted(stopwatchFile))
                    {
                        stopwatchFile = Path.Combine(MacroManager.Instance.Directories.FolderStopwatch, stopwatchFile);
                    }
                    // Only an explicit file name gets its directory created; the default path
                    // relies on the stopwatch folder already existing.
                    if (!Directory.Exists(Path.GetDirectoryName(stopwatchFile)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(stopwatchFile));
                    }
                }
                return stopwatchFile;
            }
        }

        public static void WriteStopwatchLog()
        {
            MacroPlayer player = MacroManager.Instance.Player;
            if ((StopwatchFileName != null) && (player.StopwatchTimers.Count != 0) && (player.CurrentMacro != null))
            {
                // Orders by end time and reads EndTime.Value, so every timer in the collection
                // must have an end time or the query throws while being enumerated.
                var list = from a in player.StopwatchTimers
                           orderby a.Value.EndTime.Value.Ticks
                           select a.Value;
                try
                {
                    using (StreamWriter writer = new StreamWriter(StopwatchFileName, true, Encoding.UTF8))
                    {
                        string data;
                        if (!OmitHeader)
                        {
                            // The header row uses blank columns so its name and error fields line
                            // up with the timer rows.
                            data = string.Format(CultureInfo.InvariantCulture, "\"{0}\",\"{1}\",,\"{2}\",,\"{3}\"", new object[] { player.PlayLoopStartTime, player.CurrentMacro.Name, player.ErrorText, player.ErrorCode });
                            writer.WriteLine(data);
                        }
                        foreach (var stopwatch in list)
                        {
                            data = string.Format(CultureInfo.InvariantCulture, "\"{0}\",\"{1}\",{2}", new object[] { stopwatch.StartTime, stopwatch.Name, stopwatch.ElapsedTime.TotalSeconds });
                            writer.WriteLine(data);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged rather than rethrown, so a missing log file never ends
                    // playback.
                    Logger.WriteLog("Could not save stopwatch log file '{0}':{1}", StopwatchFileName, ex.Message);
                }
            }
        }
    }
}
