/*
 * A setting step that assigns its value according to the key. Keys matching the numbered pattern
 * fill slots 0 to 9. One reserved key sets a special value directly. Any other key sets a named
 * variable. Numbered and named assignments merge with the existing value through Combine.
 */
using System;

internal sealed class VariableAssignCommand : SettingCommand
{
	protected override void Execute()
	{
		ExecutionContext macroManager = MacroHost.GetInstance().GetAutomationHost();
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(GetKey(), StringTable.Get(-1313127268), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
		if (match.Success)
		{
			int result;
			// Only slots 0 to 9 exist; a number that is out of range or unreadable changes
			// nothing.
			if (int.TryParse(match.Groups[1].Value, out result) && result >= 0 && result < 10)
			{
				macroManager.GetVariables().GetNumberedValues()[result] = Combine(macroManager.GetVariables().GetNumberedValues()[result], GetValue());
			}
		}
		else if (GetKey().ToUpperInvariant() == StringTable.Get(-1313114149))
		{
			// The special value is replaced outright, not combined.
			macroManager.SetSpecialValue(GetValue());
		}
		else
		{
			macroManager.GetVariables().SetVariable(GetKey(), Combine(macroManager.GetVariables().GetVariable(GetKey()), GetValue()));
		}
	}

	public override string GetName()
	{
		return StringTable.Get(-1313115043);
	}

	protected override System.Text.RegularExpressions.Regex CreatePattern()
	{
		return new System.Text.RegularExpressions.Regex(StringTable.Get(-1313115053), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled);
	}

	private string Combine(string current, string addition)
	{
		int result;
		int result2;
		// Two integers are added, so "5" and "3" give "8". Otherwise the texts are joined, with
		// null treated as empty, so "a" and "1" give "a1" and null and "x" give "x".
		if (int.TryParse(current, out result) && int.TryParse(addition, out result2))
		{
			return (result + result2).ToString();
		}
		return (current ?? "") + addition;
	}
}
