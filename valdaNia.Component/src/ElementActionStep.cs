/*
 * Parses a macro step with a regex and lazily expands its captured groups (target, X and Y
 * offsets, extra argument) through the macro variables, caching each result. Execute hands
 * PerformAction to the tab manager's InvokeOnClick for the content window, then pumps messages.
 * PerformAction compares the target with string table entries to choose an event sequence. Each
 * event goes through SendBrowserEvent, which, when page coordinates are in use, scrolls the point
 * into view and converts it to viewport coordinates before calling
 * BrowserInteropShim.SendBrowserContext.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using mshtml;
using SHDocVw;

/// <summary>
/// Macro step that sends mouse or key events to a position on the page.
/// </summary>
internal sealed class ElementActionStep : PageStep
{
    /// <summary>
    /// Static, so one compiled regex is shared by every instance; CreatePattern builds it on first
    /// use.
    /// </summary>
    private static Regex pattern;
    private string targetName;
    /// <summary>
    /// Null means not parsed yet; after the first read, the parsed value is reused even if the
    /// variables change later.
    /// </summary>
    private int? offsetX;
    private int? offsetY;
    private string extraArgument;

    /// <summary>
    /// Gets the step name.
    /// </summary>
    public override string GetName()
    {
        return StringTable.GetString(-1313115730);
    }

    /// <summary>
    /// Creates the pattern matching the step.
    /// </summary>
    protected override Regex CreatePattern()
    {
        if (pattern == null)
        {
            pattern = new Regex(StringTable.GetString(-1313115737), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        }
        return pattern;
    }

    public string GetTargetName()
    {
        // A non-null result, including an empty string, is cached, so expansion and trimming run
        // once per step.
        if (targetName == null)
        {
            targetName = MacroHost.GetInstance().GetAutomationHost().GetVariables().Expand(GetMatchGroups()[1].Value, false);
            targetName = targetName.Trim();
        }
        return targetName;
    }

    public int GetOffsetX()
    {
        // Text that does not parse becomes 0, because int.TryParse sets its output to 0 on
        // failure: "12" gives 12, "abc" gives 0.
        if (!offsetX.HasValue)
        {
            string text = MacroHost.GetInstance().GetAutomationHost().GetVariables().Expand(GetMatchGroups()[3].Value, false);
            int value = 0;
            int.TryParse(text, out value);
            offsetX = value;
        }
        return offsetX ?? 0;
    }

    public int GetOffsetY()
    {
        if (!offsetY.HasValue)
        {
            string text = MacroHost.GetInstance().GetAutomationHost().GetVariables().Expand(GetMatchGroups()[4].Value, false);
            int value = 0;
            int.TryParse(text, out value);
            offsetY = value;
        }
        return offsetY ?? 0;
    }

    public string GetExtraArgument()
    {
        if (extraArgument == null)
        {
            // The named group is decoded before variables are expanded, so text coming from
            // variable values is not decoded.
            extraArgument = StringExtensions.DecodeRegexPattern(GetMatchGroups()[StringTable.GetString(-1313116020)].Value, false);
            extraArgument = MacroHost.GetInstance().GetAutomationHost().GetVariables().Expand(extraArgument, false);
            extraArgument = extraArgument.Trim();
        }
        return extraArgument;
    }

    /// <summary>
    /// Performs the action on the browser's content window.
    /// </summary>
    protected override void Execute()
    {
        ControlInvoker invoker = MacroHost.GetInstance().GetTabManager();
        IHTMLWindow2 window = MacroHost.GetInstance().GetAutomationHost().GetContentWindow();
        // The action runs as a callback through InvokeOnClick rather than directly on this call.
        invoker.InvokeOnClick(window, PerformAction);
        BrowserNavigator.PumpMessages(ApartmentFlags.None);
    }

    private void PerformAction()
    {
        // Focuses the browser before any event is sent.
        MacroHost.GetInstance().GetAutomationHost().FocusBrowser();
        string target = GetTargetName();
        // Sends three events at the same point, then a fourth carrying the extra argument only
        // when that argument is non-empty.
        if (target == StringTable.GetString(-1313117377))
        {
            SendBrowserEvent(StringTable.GetString(-1313117418), GetOffsetX(), GetOffsetY(), 0, string.Empty);
            SendBrowserEvent(StringTable.GetString(-1313117551), GetOffsetX(), GetOffsetY(), 0, string.Empty);
            SendBrowserEvent(StringTable.GetString(-1313117399), GetOffsetX(), GetOffsetY(), 0, string.Empty);
            if (!string.IsNullOrEmpty(GetExtraArgument()))
            {
                SendBrowserEvent(StringTable.GetString(-1313117389), GetOffsetX(), GetOffsetY(), 0, GetExtraArgument());
            }
            return;
        }
        // This target equals the second event name of the sequence above, and it sends only the
        // first two events of that sequence.
        if (target == StringTable.GetString(-1313117551))
        {
            SendBrowserEvent(StringTable.GetString(-1313117418), GetOffsetX(), GetOffsetY(), 0, string.Empty);
            SendBrowserEvent(StringTable.GetString(-1313117551), GetOffsetX(), GetOffsetY(), 0, string.Empty);
            return;
        }
        if (target == StringTable.GetString(-1313117431))
        {
            int code = 0;
            // The extra argument is read as a numeric code; a non-numeric value sends code 0, and
            // the target itself is the event name.
            int.TryParse(GetExtraArgument(), out code);
            SendBrowserEvent(GetTargetName(), GetOffsetX(), GetOffsetY(), code, string.Empty);
            return;
        }
        // Any other target is sent as its own event name, with code 0 and the extra argument as
        // data.
        SendBrowserEvent(GetTargetName(), GetOffsetX(), GetOffsetY(), 0, GetExtraArgument());
    }

    /// <summary>
    /// Sends an event to the browser, scrolling the target point into view first if required.
    /// </summary>
    private void SendBrowserEvent(string eventName, int x, int y, int code, string data)
    {
        WebBrowserClass browser = MacroHost.GetInstance().GetBrowser();
        if (MacroHost.GetInstance().GetAutomationHost().UsePageCoordinates())
        {
            IHTMLDocument2 document = BrowserDocuments.GetBrowserDocument(browser);
            IHTMLDocument3 document3 = (IHTMLDocument3)document;
            IHTMLElement2 root = (IHTMLElement2)document3.documentElement;
            Rectangle visibleArea = new Rectangle(root.scrollLeft, root.scrollTop, root.clientWidth, root.clientHeight);
            // Scrolls so the point lands about 100,100 inside the viewport, clamped at 0: for a
            // 800x600 view at 0,0, point 500,1200 gives scrollTo(400,1100).
            if (!visibleArea.Contains(x, y))
            {
                document.parentWindow.scrollTo(Math.Max(0, x - Defaults.DefaultSize.Width), Math.Max(0, y - Defaults.DefaultSize.Height));
            }
            // The scroll offsets are read again after any scroll, so the point becomes
            // viewport-relative; in the example above that gives 100,100 if the page scrolled the
            // full amount.
            x -= root.scrollLeft;
            y -= root.scrollTop;
        }
        BrowserInteropShim.SendBrowserContext(browser, eventName, x, y, code, data);
    }

    private static class Defaults
    {
        /// <summary>
        /// Margin used when scrolling a point into view.
        /// </summary>
        public static Size DefaultSize = new Size(100, 100);
    }
}
