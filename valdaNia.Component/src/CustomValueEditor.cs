/*
 * Defines a page step that matches its argument with a case-insensitive compiled pattern and
 * exposes that argument for reading and writing; executing the step does nothing.
 */
using System.Text.RegularExpressions;

internal sealed class CustomValueEditor : PageStep
{
    public override string GetName()
    {
        return StringTable.Get(-1313115681);
    }

    public string ReadCurrentValue()
    {
        return GetArgument();
    }

    public void WriteCurrentValue(string value)
    {
        SetArgument(value);
    }

    protected override Regex CreatePattern()
    {
        return new Regex(StringTable.Get(-1313114406), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    public override string ToString()
    {
        // The text is the argument with a single quote in front.
        return "'" + GetArgument();
    }

    protected override void Execute()
    {
    }
}
