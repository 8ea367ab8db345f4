/// <summary>
/// A script step whose first regex group must equal one of two keywords, which gives true or false.
/// Executing it passes that value to the macro host's flag-change handler. Any other value throws a
/// ScriptException whose message shows the flag's previous value.
/// </summary>
internal sealed class FlagCommand : PageStep
{
	private bool? flag;

	protected override void Execute()
	{
		MacroHost.GetInstance().OnFlagsChanged(ResolveFlag(), true);
	}

	public override string GetName()
	{
		return StringTable.Get(-1313135236);
	}

	protected override System.Text.RegularExpressions.Regex CreatePattern()
	{
		return new System.Text.RegularExpressions.Regex(StringTable.Get(-1313135245), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
	}

	public bool ResolveFlag()
	{
		// The comparisons below are exact and case-sensitive, even though the pattern itself
		// matches without regard to case.
		string value = GetMatchGroups()[1].Value;
		if (value != null)
		{
			if (value == StringTable.Get(-1313135270))
			{
				flag = true;
			}
			else
			{
				if (!(value == StringTable.Get(-1313135279)))
				{
					throw new ScriptException(string.Format(StringTable.Get(-1313135324), flag));
				}
				flag = false;
			}
		}
		else
		{
			throw new ScriptException(string.Format(StringTable.Get(-1313135324), flag));
		}
		return flag.Value;
	}
}
