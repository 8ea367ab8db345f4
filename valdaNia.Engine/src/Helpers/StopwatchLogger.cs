/*
 * Appends the current player's stopwatch and label timings to a log file. StopwatchFileName works
 * out the target path from the stopwatch folder setting, the player's StopwatchFile and the
 * current macro name. WriteStopwatchLog uses that path to write an optional header line, then one
 * line per timer. The OmitHeader flag is set from outside and read only when the log is written.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using valdaNia.Engine.Logic;

namespace valdaNia.Engine.Helpers
{
	public static class StopwatchLogger
	{
		/// <summary>
		/// Can be set from outside only through OmitHeader. It is false by default, so a header is
		/// written unless a caller turns it off.
		/// </summary>
		private static bool _omitHeader;

		private static bool InvariantOmitHeader()
		{
			return _omitHeader;
		}
		
		public static bool OmitHeader
		{
			set { _omitHeader = value; }
		}

	    public static string StopwatchFileName
	    {
	        get
	        {
                // A stopwatch folder equal to the options default value turns logging off.
                // WriteStopwatchLog treats the null result as "write nothing".
                if (Utils.Helpers.StringUtils.EqualsNoCase(MacroManager.Instance.Directories.FolderStopwatch, OptionsContext.OptionsDefaultValue))
                {
                    return null;
                }

                // Get current player
                var player = MacroManager.Instance.Player;
                
                if (player.CurrentMacro == null)
	                throw new ArgumentNullException();

	            string file = player.StopwatchFile;
                if (string.IsNullOrEmpty(file))
                {
                    // Example: macro "login.iim" gives "login", which is formatted by
                    // CsvLogNameFormat and placed in the stopwatch folder.
                    string nameNoExt = Path.GetFileNameWithoutExtension(player.CurrentMacro.Name);
                    file = Path.Combine(
                        MacroManager.Instance.Directories.FolderStopwatch,
                        string.Format(Messages.CsvLogNameFormat, nameNoExt));
                }
                else
                {
                    // A relative StopwatchFile is joined to the stopwatch folder. Its directory is
                    // created here so that the StreamWriter in WriteStopwatchLog can open the
                    // file.
                    if (!Path.IsPathRooted(file))
                        file = Path.Combine(
                            MacroManager.Instance.Directories.FolderStopwatch, file);
                    if (!Directory.Exists(Path.GetDirectoryName(file)))
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                }

                return file;
            }
	    }

	    public static void WriteStopwatchLog()
		{
			// Get current player
			var player = MacroManager.Instance.Player;
			// Reading StopwatchFileName runs the whole path logic, including any directory
			// creation. It runs again when the writer below opens the file.
			if (StopwatchFileName == null ||
                player.StopwatchTimers.Count == 0) 
                return;

			if (player.CurrentMacro == null)
				throw new ArgumentNullException();

            // The file is opened in append mode, so each call adds a new block after earlier runs
            // instead of replacing them.
            using (var writer = new StreamWriter(StopwatchFileName, true, Encoding.UTF8))
			{
				bool omitHeader = InvariantOmitHeader();
								
				// Write header
				if (!omitHeader)
				{
					string header = string.Format(
						CultureInfo.InvariantCulture, 
						Messages.StopwatchLogHeader, 
						new object[] { player.PlayLoopStartTime, player.CurrentMacro.Name, player.ErrorText, player.ErrorCode });
					writer.WriteLine(header);
				}

				// Write stopwatch info
                var values = player.StopwatchTimers
                    .OrderBy(entry => entry.Value.EndTime)
                    .Select(entry => entry.Value);
                // Timers are written in EndTime order. A timer still running has no EndTime, so it
                // sorts before every ended one and is logged with 0 seconds.
                foreach (var timer in values)
				{
					string line = string.Format(
						CultureInfo.InvariantCulture,
						Messages.StopwatchLogEntry,
						new object[] { timer.StartTime, timer.Name, timer.ElapsedTime.TotalSeconds });
					writer.WriteLine(line);
				}
			}
		}
	}
}
