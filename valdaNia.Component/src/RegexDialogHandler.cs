/*
 * Script step that matches any line starting with api plus whitespace and more text, and runs it
 * by calling the automation host's api method.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class RegexDialogHandler : PageStep
{
    public override String GetName()
    {
        return "API";
    }

    protected override Regex CreatePattern()
    {
        return new Regex(@"^api\s+.+$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    protected override void Execute()
    {
        MacroHost.GetInstance().GetAutomationHost().api();
    }
}
