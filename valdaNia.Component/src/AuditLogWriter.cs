/*
 * Builds an XML record of one macro playback in memory, then merges it into an XML log file on
 * disk. WriteLogEntry starts a task through StartUserTask on first use, or after the previous
 * writer was closed, and adds one ACTION element per step. WriteLogFooter closes the task, and
 * AppendBufferToLogFile appends the buffered fragment under the file's root. The static fields are
 * shared by all callers, so one task is buffered at a time. Each writing method does nothing
 * unless the browser state is Playing and ani() is non-null with bhf() true.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal static class AuditLogWriter
{
    /// <summary>
    /// Writer and buffer for the current task. StartUserTask replaces both together, and a Closed
    /// writer marks the task as finished.
    /// </summary>
    private static XmlWriter m_UserTaskXMLWriter = null;
    private static StringBuilder m_UserTaskXMLWriterSb = null;
    /// <summary>
    /// Start time of the first entry of the current task; WriteLogFooter measures the task duration
    /// from it.
    /// </summary>
    private static DateTime m_ActionLogGroupTime;
    /// <summary>
    /// Computed once when the type is first used, so every default log file name in the process
    /// carries the same _yyyyMMdd_HHmm suffix, in UTC.
    /// </summary>
    private static string m_LogFileCreationTime = DateTime.UtcNow.ToString("_yyyyMMdd_HHmm", CultureInfo.InvariantCulture);

    /// <summary>
    /// Returns empty before any task has been started, so an append at that point adds nothing.
    /// </summary>
    public static string GetXmlContent()
    {
        if (m_UserTaskXMLWriterSb == null)
        {
            return string.Empty;
        }
        return m_UserTaskXMLWriterSb.ToString();
    }

    /// <summary>
    /// Returns empty when logging is off or the configured path equals the StringTable value.
    /// Otherwise it resolves the path and creates its folder, so callers can write straight to it.
    /// </summary>
    public static string GetLogFilePath()
    {
        string installFolder = MacroHost.GetInstance().GetEventLog().bgl();
        ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
        if (context.ani() == null)
        {
            return string.Empty;
        }
        bool actionLogEnabled = context.ani().bhf();
        if (!actionLogEnabled || StringExtensions.EqualsIgnoreCase(context.anm(), StringTable.act(-1313126849)))
        {
            return string.Empty;
        }
        string actionLogFilePath = context.anm();
        // With no configured path, the default name goes in the install folder.
        if (string.IsNullOrEmpty(actionLogFilePath))
        {
            return Path.Combine(installFolder, string.Format("User_Action_Log{0}.xml", m_LogFileCreationTime));
        }
        // A relative path such as logs\run.xml is taken relative to the install folder.
        if (!Path.IsPathRooted(actionLogFilePath))
        {
            actionLogFilePath = Path.Combine(installFolder, actionLogFilePath);
        }
        // A path ending in a separator, such as logs\, has no file name, so the default name is
        // added inside that folder.
        if (string.IsNullOrEmpty(Path.GetFileName(actionLogFilePath)))
        {
            actionLogFilePath = Path.Combine(actionLogFilePath, string.Format("User_Action_Log{0}.xml", m_LogFileCreationTime));
        }
        if (!Directory.Exists(Path.GetDirectoryName(actionLogFilePath)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(actionLogFilePath));
        }
        return actionLogFilePath;
    }

    /// <summary>
    /// Adds one ACTION element for a finished step, starting a new task first when needed.
    /// </summary>
    public static void WriteLogEntry(PageStep step, int progress, DateTime startTime, DateTime endTime, Exception exception, int errorCode)
    {
        bool flag;
        if ((MacroHost.GetInstance().GetBrowserState() != BrowserState.Playing) || (MacroHost.GetInstance().GetAutomationHost().ani() == null) || !MacroHost.GetInstance().GetAutomationHost().ani().bhf())
        {
            return;
        }
        // A new task begins here, so this entry's start time becomes the task start and the
        // owner's eam() value becomes the task name.
        if ((m_UserTaskXMLWriter == null) || (m_UserTaskXMLWriter.WriteState == WriteState.Closed))
        {
            m_ActionLogGroupTime = startTime;
            StartUserTask(step.GetOwner().eam());
        }
        string command = step.ToString();
        string id = MacroHost.GetInstance().GetAutomationHost().akg() ? "Asynchronous" : "Synchronous";
        string type = (step is CustomValueEditor) ? "TagMode" : id;
        // Only these step kinds get a timeoutProgress attribute.
        bool isWebInstruction = (step is UrlNavigationStep) || ((step is ElementAction) || (step is RegexPageHandler) || (step is CoordinateCommand)) || (step is ImageSearchCommand);
        flag = isWebInstruction;
        TimeSpan span = endTime - startTime;
        double seconds = span.TotalSeconds;
        // Code 1 with the fixed text means success. With an exception, a SaveAsException supplies
        // its own code and any other exception uses the errorCode argument.
        int value = 1;
        string errorText = "No errors detected";
        if (exception != null)
        {
            errorText = exception.Message;
            SaveAsException saveAsException = exception as SaveAsException;
            value = (saveAsException != null) ? saveAsException.GetErrorCode() : errorCode;
        }
        m_UserTaskXMLWriter.WriteStartElement("ACTION");
        m_UserTaskXMLWriter.WriteAttributeString("type", type);
        if (flag)
        {
            double timeout;
            if (step is UrlNavigationStep)
            {
                timeout = MacroHost.GetInstance().GetAutomationHost().ako();
            }
            else
            {
                timeout = MacroHost.GetInstance().GetAutomationHost().akq();
            }
            // Skipped for a zero or negative timeout, which also avoids dividing by zero.
            if (timeout > 0.0)
            {
                TimeSpan elapsed = endTime - startTime;
                // Elapsed time as a truncated whole percentage of the timeout: 1500 ms against
                // 3000 gives 50, and 1499 gives 49.
                int timeoutProgress = (int) ((elapsed.TotalMilliseconds / timeout) * 100.0);
                m_UserTaskXMLWriter.WriteAttributeString("timeoutProgress", XmlConvert.ToString(timeoutProgress));
            }
        }
        m_UserTaskXMLWriter.WriteElementString("CMD", command);
        m_UserTaskXMLWriter.WriteElementString("PROGRESS", XmlConvert.ToString(progress));
        m_UserTaskXMLWriter.WriteElementString("STARTTIME", XmlConvert.ToString(startTime, "yyyyMMddHHmmssfff"));
        m_UserTaskXMLWriter.WriteElementString("ENDTIME", XmlConvert.ToString(endTime, "yyyyMMddHHmmssfff"));
        // Seconds with two decimals and a dot in any culture, e.g. 1.236 s becomes 1.24.
        m_UserTaskXMLWriter.WriteElementString("DURATION", seconds.ToString("0.00", CultureInfo.InvariantCulture));
        m_UserTaskXMLWriter.WriteElementString("ERRORCODE", XmlConvert.ToString(value));
        m_UserTaskXMLWriter.WriteElementString("ERROR", errorText);
        m_UserTaskXMLWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the timing and USERPROFILE elements after the ACTION elements. The second
    /// WriteEndElement closes the task element, and Close marks the task finished so the next entry
    /// starts a new one. Does nothing when no task is open.
    /// </summary>
    public static void WriteLogFooter()
    {
        if ((MacroHost.GetInstance().GetBrowserState() != BrowserState.Playing) || (MacroHost.GetInstance().GetAutomationHost().ani() == null) || !MacroHost.GetInstance().GetAutomationHost().ani().bhf())
        {
            return;
        }
        if ((m_UserTaskXMLWriter == null) || (m_UserTaskXMLWriter.WriteState == WriteState.Closed))
        {
            return;
        }
        DateTime now = DateTime.UtcNow;
        DateTime startTime = m_ActionLogGroupTime;
        TimeSpan span = now - startTime;
        double seconds = span.TotalSeconds;
        m_UserTaskXMLWriter.WriteElementString("STARTTIME", XmlConvert.ToString(startTime, "yyyyMMddHHmmssfff"));
        m_UserTaskXMLWriter.WriteElementString("ENDTIME", XmlConvert.ToString(now, "yyyyMMddHHmmssfff"));
        m_UserTaskXMLWriter.WriteElementString("DURATION", seconds.ToString("0.00", CultureInfo.InvariantCulture));
        m_UserTaskXMLWriter.WriteStartElement("USERPROFILE");
        m_UserTaskXMLWriter.WriteElementString("UID", XmlConvert.ToString(MacroHost.GetInstance().GetAutomationHost().amx()));
        m_UserTaskXMLWriter.WriteElementString("UNAME", MacroHost.GetInstance().GetAutomationHost().amv());
        m_UserTaskXMLWriter.WriteEndElement();
        m_UserTaskXMLWriter.WriteEndElement();
        m_UserTaskXMLWriter.Flush();
        m_UserTaskXMLWriter.Close();
    }

    /// <summary>
    /// Call after WriteLogFooter, since the buffer holds the complete task element only once it is
    /// closed and flushed. Any failure, including a fragment that will not parse or a file with no
    /// root, is caught and only traced.
    /// </summary>
    public static void AppendBufferToLogFile()
    {
        string logFilePath = string.Empty;
        try
        {
            logFilePath = GetLogFilePath();
            if (string.IsNullOrEmpty(logFilePath) || (MacroHost.GetInstance().GetBrowserState() != BrowserState.Playing))
            {
                return;
            }
            // A new file gets an XML declaration, a stylesheet instruction and an empty
            // UserActionLog root to append into.
            if (!File.Exists(logFilePath))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;
                XmlWriter writer = XmlWriter.Create(logFilePath, settings);
                writer.WriteStartDocument();
                writer.WriteProcessingInstruction("xml-stylesheet", @"type=""text/xsl"" href=""TPL_ActionLog.xsl""");
                writer.WriteStartElement("UserActionLog");
                writer.WriteEndDocument();
                writer.Close();
            }
            XmlDocument document = new XmlDocument();
            // With no resolver, loading does not fetch external resources.
            document.XmlResolver = null;
            document.Load(logFilePath);
            XmlDocumentFragment fragment = document.CreateDocumentFragment();
            fragment.InnerXml = GetXmlContent();
            document.DocumentElement.AppendChild(fragment);
            document.Save(logFilePath);
        }
        catch (Exception exception)
        {
            Logger.LogTrace("ActionLog: Exception caught while adding a macro playback instance to {0}. Ex: {1}", new object[] { logFilePath, exception.Message });
        }
    }

    /// <summary>
    /// Fragment conformance lets the buffer hold a comment followed by an element with no document
    /// around it. The task element opened here stays open for the ACTION elements until
    /// WriteLogFooter closes it.
    /// </summary>
    private static void StartUserTask(string taskName)
    {
        m_UserTaskXMLWriterSb = new StringBuilder();
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = Encoding.UTF8;
        settings.ConformanceLevel = ConformanceLevel.Fragment;
        settings.CloseOutput = false;
        m_UserTaskXMLWriter = XmlWriter.Create(m_UserTaskXMLWriterSb, settings);
        m_UserTaskXMLWriter.WriteComment(string.Format(StringTable.act(-1313120254), AssemblyInfoProvider.GetVersion(), m_ActionLogGroupTime.ToString(StringTable.act(-1313119243), CultureInfo.InvariantCulture)));
        m_UserTaskXMLWriter.WriteStartElement(StringTable.act(-1313119283));
        m_UserTaskXMLWriter.WriteElementString(StringTable.act(-1313119295), taskName);
    }
}
