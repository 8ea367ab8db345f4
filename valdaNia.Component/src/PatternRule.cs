/*
 * Script step that recognises a renderer = 'toolstrip' statement, with single or double quotes and
 * an optional semicolon. Running it always throws.
 */
using System.Text.RegularExpressions;

internal sealed class PatternRule : PageStep
{
	public override string GetName()
	{
		return "ToolstripRenderer";
	}

	protected override Regex CreatePattern()
	{
		return new Regex("\\s*renderer\\s*=\\s*['\"]toolstrip['\"]\\s*;?", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnoreCase);
	}

	protected override void Execute()
	{
		throw new ScriptException("ToolstripRenderer::DoAction() never should be called.");
	}
}
