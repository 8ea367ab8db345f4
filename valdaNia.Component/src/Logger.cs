/*
 * Writes timestamped diagnostic lines to a trace file through methods marked Conditional, so calls
 * to them disappear from builds without the DEBUG or TRACE symbol. The log path defaults to
 * valdaNia-Persistent.log in the bgo() folder, and the trace path falls back to the log path. Both
 * setters resolve relative names against that same folder.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using valdaNia.Core;

internal static class Logger
{
    private static string logFilePath;
    private static string traceFilePath;
    public static bool IsLoggingEnabled() { return Settings.Default.LogEvents; }
    public static string GetLogFilePath()
    {
        if ((string.IsNullOrEmpty(logFilePath)))
            logFilePath = Path.Combine(MacroHost.GetInstance().GetEventLog().bgo(), "valdaNia-Persistent.log");
        return logFilePath;
    }
    public static void SetLogFilePath(string path)
    {
        try
        {
            if ((!Path.IsPathRooted(path)))
                path = Path.Combine(MacroHost.GetInstance().GetEventLog().bgo(), path);
            logFilePath = path;
        }
        catch (Exception)
        {
            throw new ScriptException(string.Format("error_invalid_log_file", Regex.Escape(path)));
        }
    }
    public static string GetTraceFilePath()
    {
        // The fallback is cached on the first call, so a later SetLogFilePath does not move a
        // trace path that was never set.
        if ((string.IsNullOrEmpty(traceFilePath)))
            traceFilePath = GetLogFilePath();
        return traceFilePath;
    }
    public static void SetTraceFilePath(string path)
    {
        try
        {
            if ((!Path.IsPathRooted(path)))
                path = Path.Combine(MacroHost.GetInstance().GetEventLog().bgo(), path);
            traceFilePath = path;
        }
        catch (Exception)
        {
            throw new ScriptException(string.Format("error_invalid_log_file", Regex.Escape(path)));
        }
    }
    [Conditional("DEBUG")]
    public static void LogDebug(string message, params object[] args) { WriteEntry(message, false, args); }
    [Conditional("TRACE")]
    public static void LogTrace(string message, params object[] args) { WriteEntry(message, IsLoggingEnabled(), args); }
    [Conditional("TRACE"), Conditional("DEBUG")]
    private static void WriteEntry(string message, bool writeToFile, object[] args)
    {
        // Formatting runs only when arguments are given, so a message with literal braces and no
        // arguments is left as it is.
        if ((0 < args.Length))
            message = string.Format(message, args);
        string line = string.Format("[{0} +{1}] - {2}", DateTime.Now, Process.GetCurrentProcess().Id, message);
        if ((writeToFile))
        {
            try
            {
                StreamWriter writer;
                // The file is opened in append mode with UTF-8 for each entry, and any write error
                // is swallowed.
                using ((writer = new StreamWriter(GetTraceFilePath(), true, Encoding.UTF8)))
                {
                    writer.WriteLine(line);
                    writer.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
