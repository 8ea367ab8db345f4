/*
 * A script step that selects an item either by number or by name pattern. Regex group 1 names the
 * mode and group 2 carries the value after variable expansion. Execute prefers the index and uses
 * the name only when no index resolves. Each result is cached in its field once resolved.
 */
using System;

internal sealed class StoreValueCommand : PageStep
{
	private int? index;

	private string name;

	protected override void Execute()
	{
		if (ResolveIndex().HasValue)
		{
			// HasValue was just checked, so the conditional always passes the resolved index.
			MacroHost.GetInstance().GetAutomationHost().SelectByIndex((!ResolveIndex().HasValue) ? null : new int?(ResolveIndex().GetValueOrDefault()));
		}
		else if (ResolveName() != null)
		{
			MacroHost.GetInstance().GetAutomationHost().SelectByPattern(new PatternRegex(ResolveName()));
		}
	}

	public int? ResolveIndex()
	{
		// Resolves only for the index keyword. For example, group 2 expanding to "3" caches index
		// 3. Text that does not parse leaves the index null, so the next call tries again.
		if (!this.index.HasValue && StringExtensions.EqualsIgnoreCase(GetMatchGroups()[1].Value, StringTable.Get(-1313112624)))
		{
			ExecutionContext macroManager = MacroHost.GetInstance().GetAutomationHost();
			string s = macroManager.GetVariables().Expand(GetMatchGroups()[2].Value, false);
			if (int.TryParse(s, out var result))
			{
				this.index = result;
			}
		}
		return this.index;
	}

	public string ResolveName()
	{
		if (this.name == null && StringExtensions.EqualsIgnoreCase(GetMatchGroups()[1].Value, StringTable.Get(-1313121548)))
		{
			// The value is decoded from its regex form first, then variables are expanded, then it
			// is trimmed; the trimmed text is cached.
			this.name = MacroHost.GetInstance().GetAutomationHost().GetVariables().Expand(StringExtensions.DecodeRegexPattern(GetMatchGroups()[2].Value, false), false);
			this.name = this.name.Trim();
		}
		return this.name;
	}

	public override string GetName()
	{
		return StringTable.Get(-1313121684);
	}

	protected override System.Text.RegularExpressions.Regex CreatePattern()
	{
		return new System.Text.RegularExpressions.Regex(StringTable.Get(-1313115594), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
	}
}
