/*
 * Appends timing records for the current macro run to a text log. GetLogPath returns null when
 * logging is off or no macro is loaded. Otherwise it returns the configured timer file, made
 * absolute against the event-log folder, or a name built from the macro's file name. WriteLog
 * writes an optional header line and then one line per timer, oldest access first, and errors are
 * sent to the trace log instead of being thrown. SetLogSuppressed affects only the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Globalization;

internal static class SessionLog
{
	private static bool logSuppressed;

	private static bool IsLogSuppressed()
	{
		return logSuppressed;
	}

	public static void SetLogSuppressed(bool suppressed)
	{
		logSuppressed = suppressed;
	}

	public static string GetLogPath()
	{
		// An event-log folder equal to this value, ignoring case, turns logging off.
		if (StringExtensions.EqualsIgnoreCase(MacroHost.GetInstance().GetEventLog().GetFolder(), StringTable.Get(-1313126849)))
		{
			return null;
		}
		ExecutionContext macroManager = MacroHost.GetInstance().GetAutomationHost();
		if (macroManager.GetMacro() == null)
		{
			return null;
		}
		string text = macroManager.GetTimerFile();
		if (string.IsNullOrEmpty(text))
		{
			// The default name uses the macro file's name without extension; for example
			// C:\macros\run.txt gives "run", formatted into the template inside the event-log
			// folder.
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(macroManager.GetMacro().GetPath());
			text = Path.Combine(MacroHost.GetInstance().GetEventLog().GetFolder(), string.Format(StringTable.Get(-1313116751), fileNameWithoutExtension));
		}
		else
		{
			// A relative timer file is placed under the event-log folder. The directory is created
			// only in this branch, not for the default name.
			if (!Path.IsPathRooted(text))
			{
				text = Path.Combine(MacroHost.GetInstance().GetEventLog().GetFolder(), text);
			}
			if (!Directory.Exists(Path.GetDirectoryName(text)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(text));
			}
		}
		return text;
	}

	public static void WriteLog()
	{
		ExecutionContext macroManager = MacroHost.GetInstance().GetAutomationHost();
		// Nothing is written when there is no path, no timers or no macro.
		if (GetLogPath() == null || macroManager.GetTimers().Count == 0 || macroManager.GetMacro() == null)
		{
			return;
		}
		// Timers are ordered by ascending last-access time, so lines appear in access order. The
		// query runs only when the loop enumerates it.
		IOrderedEnumerable<KeyValuePair<string, CacheItem>> orderedEnumerable = System.Linq.Enumerable.OrderBy(macroManager.GetTimers(), (KeyValuePair<string, CacheItem> s) => s.Value.GetAccessedUtc().Value.Ticks);
		IEnumerable<CacheItem> enumerable = System.Linq.Enumerable.Select(orderedEnumerable, (KeyValuePair<string, CacheItem> s) => s.Value);
		try
		{
			using StreamWriter streamWriter = new StreamWriter(GetLogPath(), append: true, Encoding.UTF8);
			if (!IsLogSuppressed())
			{
				string value = string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1313116777), macroManager.GetStartTime(), macroManager.GetMacro().GetPath(), macroManager.GetVersion(), macroManager.GetBuild());
				streamWriter.WriteLine(value);
			}
			foreach (CacheItem item in enumerable)
			{
				// Each line holds the creation time, the key and the lifetime in seconds,
				// formatted with the invariant culture.
				string value = string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1313116887), item.GetCreatedUtc(), item.GetKey(), item.GetLifetime().TotalSeconds);
				streamWriter.WriteLine(value);
			}
		}
		catch (Exception ex)
		{
			// Any failure while opening or writing is traced with the path and message and never
			// reaches the caller.
			Logger.LogTrace(StringTable.Get(-1313116902), new object[] { GetLogPath(), ex.Message });
		}
	}
}
