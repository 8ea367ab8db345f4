using System.Text.RegularExpressions;

/// <summary>
/// Macro step that runs a flow-control command.
/// </summary>
internal sealed class ActionCommandStep : PageStep
{
    private string argumentName;
    private int? count;

    /// <summary>
    /// Gets the step name.
    /// </summary>
    public override string GetName()
    {
        return StringTable.GetString(-1313127471);
    }

    /// <summary>
    /// Creates the pattern matching the step.
    /// </summary>
    protected override Regex CreatePattern()
    {
        return new Regex(StringTable.GetString(-1313140701), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    /// <summary>
    /// Gets the argument name, the part before '='.
    /// </summary>
    public string GetArgumentName()
    {
        if (argumentName == null)
        {
            string value;
            // If the text has no '=', argumentName is left to TrySplitOnFirst and may stay null,
            // so later calls split again.
            StringExtensions.TrySplitOnFirst(GetMatchGroups()[1].Value, out argumentName, out value, '=');
        }
        return argumentName;
    }

    /// <summary>
    /// Gets the repeat count; it must be a positive number.
    /// </summary>
    public int GetCount()
    {
        if (!count.HasValue)
        {
            string text = MacroHost.GetInstance().GetAutomationHost().GetVariables().Expand(GetMatchGroups()[2].Value, false);
            int value;
            if (!int.TryParse(text, out value) || value <= 0)
            {
                // Zero, negative or non-numeric counts are rejected; the fallback of 1 is never
                // reached once a value is stored.
                throw new ScriptException(StringTable.GetString(-1313139722));
            }
            count = value;
        }
        return count ?? 1;
    }

    /// <summary>
    /// Runs the command named by the argument.
    /// </summary>
    protected override void Execute()
    {
        ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
        string command = GetArgumentName().ToUpperInvariant();
        if (command == StringTable.GetString(-1313139796)
            || command == StringTable.GetString(-1313139805)
            || command == StringTable.GetString(-1313139790))
        {
            // Three command names share the stop behaviour.
            context.RequestStop(false);
            return;
        }
        if (command == StringTable.GetString(-1313139835))
        {
            // Subtracts one because this step itself counts as the first of the repeats.
            context.RequestSkip(this, GetCount() - 1);
            return;
        }
        if (command == StringTable.GetString(-1313127492))
        {
            context.RequestPause(false);
            return;
        }
        if (command == StringTable.GetString(-1313139811))
        {
            context.RequestExit(false);
            return;
        }
        // Any other command name is a script error.
        throw new ScriptException(StringTable.GetString(-1313139866));
    }
}
