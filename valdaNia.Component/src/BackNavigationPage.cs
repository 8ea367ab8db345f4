using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

internal sealed class BackNavigationPage : PageStep
{
	[SpecialName]
	public override string GetName()
	{
		return StringTable.GetString(-1313114198);
	}

	[SpecialName]
	protected override Regex CreatePattern()
	{
		return new Regex(StringTable.GetString(-1313114207), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);
	}

	protected override void Execute()
	{
		try
		{
			MacroHost.GetInstance().GetBrowser().GoBack();
			bool flag = MacroHost.GetInstance().GetEventRouter().WaitForDocument(MacroHost.GetInstance().GetBrowser());
		}
		catch (COMException)
		{
		}
	}
}
