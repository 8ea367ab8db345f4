/*
 * Script step that pauses execution. Its regex captures a delay, and Seconds turns the first
 * capture group into a number once and caches it. Execute then waits that long, converted to
 * milliseconds.
 */
using System.Globalization;
using System.Text.RegularExpressions;

internal sealed class DelayRule : PageStep
{
	private static Regex pattern;

	private double? seconds;

	static DelayRule()
	{
	}

	public override string GetName()
	{
		return StringTable.act(-1313127504);
	}

	protected override Regex CreatePattern()
	{
		// Compiled on the first call and reused by all instances after that.
		if (DelayRule.pattern == null)
		{
			DelayRule.pattern = new Regex(StringTable.act(-1313135522), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		}

		return DelayRule.pattern;
	}

	public double Seconds()
	{
		// Parsing happens only while no value is held, and SetSeconds stores a value that skips
		// it. Only a decimal point is allowed, so a sign, thousands separator or exponent fails
		// and throws with the raw captured text.
		if (!this.seconds.HasValue)
		{
			string text = this.GetMatchGroups()[1].Value;
			text = MacroHost.GetInstance().GetAutomationHost().akc().afp(text, false);
			text = StringExtensions.DecodeRegexPattern(text, false);
			double value;
			if (!double.TryParse(text, NumberStyles.AllowDecimalPoint, new CultureInfo(StringTable.act(-1313135583)), out value))
			{
				throw new ScriptException(string.Format(StringTable.act(-1313135563), this.GetMatchGroups()[1].Value));
			}

			this.seconds = value;
		}

		return this.seconds ?? 0d;
	}

	public void SetSeconds(double value)
	{
		this.seconds = value;
	}

	protected override void Execute()
	{
		BrowserNavigator navigator = MacroHost.GetInstance().GetEventRouter();
		// Seconds are scaled to milliseconds, so 2.5 becomes 2500.
		navigator.WaitFor(this.Seconds() * 1000d, true);
	}
}
