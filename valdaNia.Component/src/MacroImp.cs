/*
 * Defines a macro step that reads a severity number and a mode or domain text from a matched
 * script line and applies them to the dialog hook's security dialog settings. It also defines
 * stateless COM helpers for late-bound property access and object identity. The step's getters
 * parse lazily: the first call pulls the captured text from GetMatchGroups, expands script
 * variables through the automation host's parser and caches the result in a field. The setters
 * overwrite those caches directly. Execute reads through the getters, so parse and validation
 * errors surface when the step runs, not when the line is matched.
 */
#region Using

using System;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.ComInterop.Interfaces;

#endregion Using

/// <summary>
/// Script step whose three cached fields start as null and are each filled on first read or by the
/// matching setter.
/// </summary>
internal sealed class ExecutionSettings : PageStep
{
    /// <summary>
    /// Null means not yet parsed, so a value stored here, whether parsed or set, is returned on
    /// every later read without rechecking.
    /// </summary>
    private int? mSeverityLevel;
    private string mAddress;
    private string mBaseDomain;

    public override string GetName()
    {
        return StringTable.Get(-1313114106);
    }

    /// <summary>
    /// Matches a whole line such as SEVERITY=2 URL=X, case-insensitively. The greedy first value
    /// backtracks to the last whitespace before URL or BASEDOMAIN, so in this example group 2 is 2,
    /// group 3 is URL and group 4 is X. At least one whitespace character must separate the first
    /// value from the second key.
    /// </summary>
    protected override Regex CreatePattern()
    {
        return new Regex(@"^(SEVERITY)\s*=\s*(.*)[\s]+(URL|BASEDOMAIN)\s*=\s*(.*)[\s]*$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    /// <summary>
    /// Parses on first call only. Variables are expanded before int.TryParse, so a variable holding
    /// 3 gives 3, while non-numeric text, zero or a negative number throws ScriptException and
    /// leaves the cache empty for the next attempt.
    /// </summary>
    public int GetRetryCount2()
    {
        if (!mSeverityLevel.HasValue)
        {
            string severity = GetMatchGroups()["SEVERITY"].Value ?? string.Empty;
            severity = MacroHost.GetInstance().GetAutomationHost().GetParser().ReplaceVariablesInString(severity, false);
            if (!int.TryParse(severity, out int severityLevel) || severityLevel <= 0)
            {
                throw new ScriptException("Severity level must be number greater than 0 or equal to -1");
            }
            mSeverityLevel = severityLevel;
        }
        return mSeverityLevel ?? 0;
    }

    /// <summary>
    /// Stores the value as given, bypassing the parse and its greater-than-zero check.
    /// </summary>
    public void SetRetryCount2(int severity)
    {
        mSeverityLevel = severity;
    }

    /// <summary>
    /// The text is upper-cased with the invariant culture after variable expansion, so both the
    /// literal and the substituted parts are upper-cased. Empty text becomes a fixed non-empty
    /// marker, so later callers never receive an empty mode.
    /// </summary>
    public string GetMode()
    {
        if (mAddress == null)
        {
            mAddress = GetMatchGroups()["URL"].Value ?? string.Empty;
            mAddress = MacroHost.GetInstance().GetAutomationHost().GetParser().ReplaceVariablesInString(mAddress, false);
            mAddress = mAddress.ToUpperInvariant();
            if (mAddress.Length == 0) mAddress = "@#*%";
        }
        return mAddress;
    }

    public void SetMode(string mAddress)
    {
        this.mAddress = mAddress;
    }

    /// <summary>
    /// Regex-pattern decoding runs before variable expansion, so text inserted by a variable is not
    /// decoded, and trimming comes last so surrounding spaces from either step are dropped.
    /// </summary>
    public string GetPattern()
    {
        if (this.mBaseDomain == null)
        {
            mBaseDomain = GetMatchGroups()["BASEDOMAIN"].Value ?? string.Empty;
            mBaseDomain = StringExtensions.DecodeRegexPattern(mBaseDomain, false);
            mBaseDomain = MacroHost.GetInstance().GetAutomationHost().GetParser().ReplaceVariablesInString(mBaseDomain, false);
            mBaseDomain = mBaseDomain.Trim();
        }
        return mBaseDomain;
    }

    protected override void Execute()
    {
        DialogHook dialogHook = MacroHost.GetInstance().GetDialogHook();
        SecurityDialogParams @params = dialogHook.DialogSettings.GetSecurityDialogParams();
        // The zone is the severity minus one, so severity 1 gives zone 0 and severity 3 gives zone
        // 2. Because GetRetryCount2 is evaluated first, an invalid severity throws before any
        // parameter is changed.
        @params.SetZone(GetRetryCount2() - 1);
        @params.SetHandled(true);
        @params.SetResult(DialogResultExtensions.ParseDialogResult(GetMode()));
    }
}

internal sealed class ComDispatchHelper
{
    /// <summary>
    /// Returns null when the object does not implement IDispatchEx. Otherwise it resolves the name
    /// to a dispatch ID and reads the property through the runtime's late binder, which accepts a
    /// member name of the form [DispID=n]. COM failures reach the caller unchanged.
    /// </summary>
    public static object GetDispProperty(object scriptingOrHtmlObject, string propertyName)
    {
        IDispatchEx dispatch = null;
        try
        {
            IDispatchEx d = scriptingOrHtmlObject as IDispatchEx;
            if (d != null)
            {
                dispatch = d;
            }
            if (dispatch == null)
            {
                object result = null;
                return result;
            }
            // The Get path passes 1u as the lookup flags and the Set path passes 2u, so the two
            // helpers resolve names with different flags.
            dispatch.GetDispID(propertyName, 1u, out int dispId);
            object result2 = scriptingOrHtmlObject.GetType().InvokeMember("[DispID=" + dispId + "]", System.Reflection.BindingFlags.GetProperty, null, scriptingOrHtmlObject, null);
            return result2;
        }
        catch (System.Runtime.InteropServices.COMException)
        {
            throw;
        }
    }

    /// <summary>
    /// Mirrors GetDispProperty for writing: a non-IDispatchEx object is silently ignored, and the
    /// value travels as the single argument of a late-bound property set.
    /// </summary>
    public static void SetDispProperty(object scriptingOrHtmlObject, string propertyName, object value)
    {
        IDispatchEx dispatch = null;
        try
        {
            IDispatchEx d = scriptingOrHtmlObject as IDispatchEx;
            if (d != null)
            {
                dispatch = d;
            }
            if (dispatch == null)
            {
                return;
            }
            dispatch.GetDispID(propertyName, 2u, out int dispId);
            scriptingOrHtmlObject.GetType().InvokeMember("[DispID=" + dispId + "]", System.Reflection.BindingFlags.SetProperty, null, scriptingOrHtmlObject, new object[]
            {
                value
            });
        }
        catch (System.Runtime.InteropServices.COMException)
        {
            throw;
        }
    }

    /// <summary>
    /// Two nulls, or the same reference, count as equal. Otherwise both objects' IDispatch pointers
    /// are compared, so two wrappers over one COM object compare equal.
    /// </summary>
    public static bool IsSameComObject(object objA, object objB)
    {
        if (object.ReferenceEquals(objA, objB))
        {
            return true;
        }
        if (objA == null || objB == null)
        {
            return false;
        }
        // This is acquired before the try, so if it throws there is nothing to release. If the
        // second call throws, the finally block still releases this pointer.
        IntPtr idispatchA = System.Runtime.InteropServices.Marshal.GetIDispatchForObject(objA);
        IntPtr idispatchB = IntPtr.Zero;
        try
        {
            idispatchB = System.Runtime.InteropServices.Marshal.GetIDispatchForObject(objB);
            return !(idispatchA == IntPtr.Zero || idispatchB == IntPtr.Zero) && idispatchA == idispatchB;
        }
        finally
        {
            // GetIDispatchForObject adds a reference to each pointer it returns, so both are
            // released here whatever the comparison outcome.
            if (idispatchA != IntPtr.Zero) System.Runtime.InteropServices.Marshal.Release(idispatchA);
            if (idispatchB != IntPtr.Zero) System.Runtime.InteropServices.Marshal.Release(idispatchB);
        }
    }
}
