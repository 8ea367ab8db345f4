/// <summary>
/// Plain holder for a text value and three switches, quiet, verbose and forced. Each has a getter
/// and a setter with no checks, and they default to null and false.
/// </summary>
internal sealed class RunOptions
{
	private string text;

	private bool quiet;

	private bool verbose;

	private bool forced;

	public string GetText()
	{
		return text;
	}

	public void SetText(string text)
	{
		this.text = text;
	}

	public bool IsQuiet()
	{
		return quiet;
	}

	public void SetQuiet(bool quiet)
	{
		this.quiet = quiet;
	}

	public bool IsVerbose()
	{
		return verbose;
	}

	public void SetVerbose(bool verbose)
	{
		this.verbose = verbose;
	}

	public bool IsForced()
	{
		return forced;
	}

	public void SetForced(bool forced)
	{
		this.forced = forced;
	}
}
