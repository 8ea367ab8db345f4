using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using mshtml;

/// <summary>
/// Base class of a macro step.
/// </summary>
public abstract class PageStep
{
  #region Private fields

  private GroupCollection mMatchGroups;
  private DateTime mStartTime;
  private bool mLogged;
  private bool mAuditEnabled;
  private string mName;
  private string mArgument;
  private Regex mPattern;
  private FileEntry mOwner;
  private int mRetryCount;

  #endregion // Private fields

  #region Properties

  protected abstract void Execute();

  public virtual string GetName()
  {
    return mName;
  }

  public virtual void SetName(string value)
  {
    mName = value;
  }

  internal string GetArgument()
  {
    return mArgument;
  }

  internal void SetArgument(string value)
  {
    mArgument = value;
  }

  internal GroupCollection GetMatchGroups()
  {
    // The argument is matched lazily and the groups are cached; an empty argument leaves the
    // groups null.
    if (mMatchGroups == null && !string.IsNullOrEmpty(GetArgument()))
    {
      Match match = CreatePattern().Match(GetArgument());
      if (!match.Success)
      {
        // The reported line is one-based and shifted by the host's line offset; for example, index
        // 4 with offset 10 reports line 15.
        throw new MacroException(string.Format(StringTable.Get(-1313114347), this, GetIndex() + 1 + MacroHost.GetInstance().GetAutomationHost().GetLineOffset()));
      }
      mMatchGroups = match.Groups;
    }
    return mMatchGroups;
  }

  internal void SetMatchGroups(GroupCollection value)
  {
    mMatchGroups = value;
  }

  protected virtual Regex CreatePattern()
  {
    return mPattern;
  }

  protected virtual void SetPattern(Regex value)
  {
    mPattern = value;
  }

  public FileEntry GetOwner()
  {
    return mOwner;
  }

  public void SetOwner(FileEntry value)
  {
    mOwner = value;
  }

  public int GetRetryCount()
  {
    return mRetryCount;
  }

  public void SetRetryCount(int value)
  {
    mRetryCount = value;
  }

  public int GetIndex()
  {
    if (GetOwner() == null)
    {
      // A step without an owner reports -1, which makes the one-based line number 0 plus the
      // offset.
      return -1;
    }
    return GetOwner().GetSteps().IndexOf(this);
  }

  #endregion // Properties

  public override string ToString()
  {
    return string.Format(StringTable.Get(-1313126814), GetName(), GetArgument());
  }

  public virtual void Run(bool ignoreErrors)
  {
    ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
    mStartTime = DateTime.UtcNow;
    mLogged = false;
    mAuditEnabled = GetOwner() != null ? GetOwner().IsAuditEnabled() : false;
    bool retry;
    do
    {
      retry = false;
      // The active element is saved before each attempt and restored before a retry, so the retry
      // starts from the same element.
      IHTMLElement activeElement = MacroHost.GetInstance().GetAutomationHost().GetActiveElement();
      try
      {
        Execute();
      }
      catch (CancelException ex)
      {
        ReportError(ex);
        // mLogged makes sure only the first audit write in a run takes effect; the success entry
        // at the end is skipped once an error has been logged.
        mLogged = WriteAudit(ex, (int)ex.GetErrorCode());
        throw;
      }
      catch (MacroException ex)
      {
        ReportError(ex);
        mLogged = WriteAudit(ex, -1100);
        throw;
      }
      catch (BrowserException ex)
      {
        ReportError(ex);
        mLogged = WriteAudit(ex, ex.GetErrorCode());
        throw;
      }
      catch (PayloadException ex)
      {
        ReportError(ex);
        mLogged = WriteAudit(ex, -1200);
        throw new ScriptException(ex.Message);
      }
      catch (ScriptException ex)
      {
        ReportError(ex);
        mLogged = WriteAudit(ex, -1200);
        throw;
      }
      catch (FileNotFoundException ex)
      {
        ReportError(ex);
        // With ignoreErrors set, these exception types are swallowed and the step counts as
        // successful.
        if (!ignoreErrors)
        {
          mLogged = WriteAudit(ex, -1230);
          throw new SaveAsException(this, ex.Message, -1230, ex);
        }
      }
      catch (DialogException ex)
      {
        ReportError(ex);
        if (!ignoreErrors)
        {
          mLogged = WriteAudit(ex, (int)ex.GetDetails());
          throw new SaveAsException(this, ex.Message, (int)ex.GetDetails(), false);
        }
      }
      catch (ExtractException ex)
      {
        ReportError(ex);
        if (!ignoreErrors)
        {
          mLogged = WriteAudit(ex, -1500);
          throw;
        }
      }
      catch (EngineException ex)
      {
        ReportError(ex);
        if (!ignoreErrors)
        {
          mLogged = WriteAudit(ex, -1810);
          throw;
        }
      }
      catch (AlertMessage ex)
      {
        ReportError(ex);
        // Alert messages follow the host's alert-ignore setting, not ignoreErrors.
        if (!context.IsAlertIgnored())
        {
          mLogged = WriteAudit(ex, ex.GetErrorCode());
          throw;
        }
      }
      catch (WaitTimeoutException ex)
      {
        ReportError(ex);
        if (!ignoreErrors)
        {
          mLogged = WriteAudit(ex, ex.GetErrorCode());
          throw;
        }
      }
      catch (PositionalException ex)
      {
        ReportError(ex);
        if (!ignoreErrors)
        {
          mLogged = WriteAudit(ex, -1230);
          throw new SaveAsException(this, ex.Message, -1230, ex);
        }
      }
      catch (MacroStopException ex)
      {
        ReportError(ex);
        mLogged = WriteAudit(ex, -1400);
        throw;
      }
      catch (Exception ex)
      {
        ReportError(ex);
        // Retries need both retry mode and a positive delay. A SaveAsException retries only when
        // it is fatal, and COM error -2147418094 never retries.
        bool canRetry = context.IsRetryEnabled() && context.GetRetryDelay() > 0;
        if (ex is SaveAsException)
        {
          canRetry = canRetry && ((SaveAsException)ex).IsFatal();
        }
        if (ex is COMException)
        {
          canRetry = canRetry && ((COMException)ex).ErrorCode != -2147418094;
        }
        if (canRetry)
        {
          int attempt;
          // The counter is kept across runs and never reset here; for example, with a maximum of
          // 3, attempts 1 to 3 retry and the 4th fails.
          SetRetryCount(attempt = GetRetryCount() + 1);
          if (attempt <= context.GetMaxRetries())
          {
            ReportRetry(GetRetryCount(), context.GetMaxRetries());
            MacroHost.GetInstance().GetEventRouter().WaitDelay(1000d, GetRetryCount() - 1, context.GetRetryDelay());
            retry = true;
            context.SetActiveElement(activeElement);
            continue;
          }
        }
        mLogged = WriteAudit(ex, -1000);
        bool hasSecondaryValue = this is ElementAction && !string.IsNullOrEmpty(((ElementAction)this).GetSecondaryValue());
        if (hasSecondaryValue)
        {
          context.AppendExtract(StringTable.Get(-1313114423));
        }
        if (ex is SaveAsException)
        {
          if (hasSecondaryValue)
          {
            context.SkipError();
            // A save-as error on a step with a secondary value is recorded as an extract marker
            // and skipped, whatever ignoreErrors says.
            break;
          }
          if (!ignoreErrors)
          {
            throw;
          }
        }
        if (!ignoreErrors)
        {
          throw new SaveAsException(this, ex.Message, -1000, ex);
        }
      }
    } while (retry);
    mLogged = WriteAudit(null, 1);
  }

  public static PageStep CreateStep(string line, int lineIndex)
  {
    // Custom-value lines are checked first; all other lines must match the command pattern.
    Regex customPattern = new Regex(StringTable.Get(-1313114406));
    Match match = customPattern.Match(line);
    if (match.Success)
    {
      return new CustomValueEditor(match.Groups[1].Value);
    }
    match = Regex.Match(line, StringTable.Get(-1313114460));
    if (!match.Success)
    {
      throw new MacroException(string.Format(StringTable.Get(-1313114487), line));
    }
    // The command name is upper-cased with the current culture before the registry lookup.
    string command = match.Groups[1].Value.ToUpper();
    string argument = match.Groups[2].Value;
    CommandRegistry registry = MacroHost.GetInstance().GetMacroRecorder();
    Type stepType;
    if (!registry.TryGetValue(command, out stepType))
    {
      // The error names the line number only when a line index is given (zero or more).
      if (lineIndex >= 0)
      {
        throw new MacroException(string.Format(StringTable.Get(-1313114523), command, lineIndex + 1));
      }
      throw new MacroException(string.Format(StringTable.Get(-1313114531), command));
    }
    // The step type must have a public constructor that takes the argument string.
    return (PageStep)Activator.CreateInstance(stepType, new object[] { argument });
  }

  private static void ReportError(Exception ex)
  {
    ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
    if (context.GetCurrentMacro() != null)
    {
      if (context.GetCurrentStep() != null && !context.GetCurrentMacro().IsSilent())
      {
        MacroHost.GetInstance().SetStatusText(string.Format(
          StringTable.Get(-1313114592),
          context.GetCurrentMacro().GetDisplayName(),
          context.GetCurrentStep().GetIndex() + 1 + context.GetLineOffset(),
          Regex.Replace(ex.Message, StringTable.Get(-1313114624), StringTable.Get(-1313120717)).Trim()));
      }
    }
  }

  private bool WriteAudit(Exception ex, int code)
  {
    if (mAuditEnabled && !mLogged)
    {
      mLogged = true;
      AuditLogWriter.WriteLogEntry(this, GetIndex() + 1 + MacroHost.GetInstance().GetAutomationHost().GetLineOffset(), mStartTime, DateTime.UtcNow, ex, code);
    }
    return mLogged;
  }

  private static void ReportRetry(int attempt, int maxAttempts)
  {
    ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
    if (context.GetCurrentMacro() == null || context.GetCurrentStep() == null || context.GetCurrentMacro().IsSilent())
    {
      return;
    }
    string retryText = string.Format(StringTable.Get(-1313114602), attempt, maxAttempts);
    // The macro and step text is cut to 60 characters before the retry counter is appended.
    string stepText = StringExtensions.TruncateTo(string.Format(StringTable.Get(-1313115652), context.GetCurrentMacro().GetDisplayName(), context.GetCurrentStep()), 60);
    MacroHost.GetInstance().SetStatusText(stepText + retryText);
  }
};
