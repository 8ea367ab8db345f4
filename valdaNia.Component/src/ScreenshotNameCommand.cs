/*
 * Reuses all ContinueDialogHandler behaviour, changing only the command name and the regex
 * pattern.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.MessageBoxManager;

internal sealed class ScreenshotNameCommand : ContinueDialogHandler
{
	public override string GetName()
	{
		return StringTable.act(-1313142803);
	}

	protected override Regex CreatePattern()
	{
		return new Regex(StringTable.act(-1313142791), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
	}
}
