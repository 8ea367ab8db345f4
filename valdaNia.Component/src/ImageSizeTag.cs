/*
 * Handles the captureviewport step. Its argument, a quoted pair such as "800x600", is split into
 * width and height; each part is run through the automation host's afp and parsed once, then the
 * size is handed to the host.
 */
using System.Text.RegularExpressions;

internal sealed class ImageSizeTag : PageStep
{
	private int? width;

	private int? height;

	public override string GetName()
	{
		return "captureviewport";
	}

	protected override Regex CreatePattern()
	{
		return new Regex("^\\s*\"(?<width>[0-9]*)x(?<height>[0-9]*)\"\\s*$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
	}

	public int GetWidth()
	{
		if (!this.width.HasValue)
		{
			// Group 1 is width and group 2 is height, because the named groups are the pattern's
			// only groups.
			this.width = new int?(int.Parse(MacroHost.GetInstance().GetAutomationHost().akc().afp(base.GetMatchGroups()[1].Value, false)));
		}
		return this.width.Value;
	}

	public int GetHeight()
	{
		if (!this.height.HasValue)
		{
			this.height = new int?(int.Parse(MacroHost.GetInstance().GetAutomationHost().akc().afp(base.GetMatchGroups()[2].Value, false)));
		}
		return this.height.Value;
	}

	protected override void Execute()
	{
		MacroHost.GetInstance().GetAutomationHost().__n80e2a550b1e003dc7a59fc5d(new System.Drawing.Size(this.GetWidth(), this.GetHeight()));
	}
}
