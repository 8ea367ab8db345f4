/*
 * Runs the prompt step, whose argument may name a variable slot, a quoted message and a quoted
 * default. When the mode group is non-empty, the host's prompt is shown and the answer is stored
 * in a numbered slot; otherwise the message is only shown as an alert. Each getter reads its regex
 * group and caches the processed text.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class PromptTagReplacer : PageStep
{
	private string promptText;
	private string promptMode;
	private string defaultValue;
	public override string GetName()
	{
		return "prompt";
	}

	protected override Regex CreatePattern()
	{
		return new Regex("^\\s*(?:(?<variable>[#]?[0-9]{1,9}|[$][a-zA-Z0-9_]{1,20})\\s*,\\s*)?(?:(?<string>\"(?:[^\"\\\\]|\\\\.)*\"|'(?:[^'\\\\]|\\\\.)*?')\\s*(?:,\\s*(?<default>\"(?:[^\"\\\\]|\\\\.)*\"|'(?:[^'\\\\]|\\\\.)*?'))?)?\\s*$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
	}

	public string GetPromptText()
	{
		// An empty result is not treated as cached, so an empty group is read and processed again
		// on every call.
		if (string.IsNullOrEmpty(this.promptText))
		{
			this.promptText = base.GetMatchGroups()[StringTable.act(-1313143967)].Value ?? string.Empty;
			this.promptText = MacroHost.GetInstance().GetAutomationHost().akc().afp(this.promptText, false);
			this.promptText = StringExtensions.DecodeRegexPattern(this.promptText, false);
		}
		return this.promptText;
	}

	public string GetPromptMode()
	{
		if (string.IsNullOrEmpty(this.promptMode))
		{
			this.promptMode = base.GetMatchGroups()[StringTable.act(-1313143948)].Value ?? string.Empty;
			this.promptMode = this.promptMode.ToUpperInvariant();
		}
		return this.promptMode;
	}

	public string GetDefaultValue()
	{
		if (string.IsNullOrEmpty(this.defaultValue))
		{
			// The default is decoded before afp runs on it, the reverse of the message's order.
			this.defaultValue = base.GetMatchGroups()[StringTable.act(-1313143994)].Value ?? string.Empty;
			this.defaultValue = StringExtensions.DecodeRegexPattern(this.defaultValue, false);
			this.defaultValue = MacroHost.GetInstance().GetAutomationHost().akc().afp(this.defaultValue, false);
		}
		return this.defaultValue;
	}

	protected override void Execute()
	{
		ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
		bool isSuspended = MacroHost.GetInstance().GetDialogHook().IsSuspended;
		// Suspension is forced on while the dialog runs, and the earlier value is put back
		// afterwards.
		MacroHost.GetInstance().GetDialogHook().IsSuspended = true;
		context.apl(MacroHost.GetInstance().GetBrowser());
		if (!string.IsNullOrEmpty(this.GetPromptMode()))
		{
			string text = context.anf().prompt(this.GetPromptText(), this.GetDefaultValue()).ToString();
			int index;
			// Only slots 0 to 9 are written, so text such as 12 or a non-number discards the
			// answer.
			if (int.TryParse(base.GetMatchGroups()[StringTable.act(-1313143975)].Value, out index) && index >= 0 && index < 10)
			{
				context.akc().afl()[index] = text;
			}
		}
		else
		{
			context.anf().alert(this.GetPromptText());
		}
		MacroHost.GetInstance().GetDialogHook().IsSuspended = isSuspended;
	}
}
