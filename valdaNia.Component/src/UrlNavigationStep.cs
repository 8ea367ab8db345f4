using System;
using System.Reflection;
using System.Text.RegularExpressions;
using SHDocVw;

/// <summary>
/// Macro step that navigates the browser to a URL.
/// </summary>
internal sealed class UrlNavigationStep : PageStep
{
    private string url;

    /// <summary>
    /// Gets the step name.
    /// </summary>
    public override string GetName()
    {
        return StringTable.GetString(-1313135338);
    }

    /// <summary>
    /// Creates the pattern matching the step.
    /// </summary>
    protected override Regex CreatePattern()
    {
        return new Regex(StringTable.GetString(-1313135380), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    /// <summary>
    /// Gets the URL with variables expanded.
    /// </summary>
    public string GetUrl()
    {
        // Computed once and cached; an empty result is recomputed on every call.
        if (string.IsNullOrEmpty(url))
        {
            url = GetMatchGroups()[1].Value;
            url = MacroHost.GetInstance().GetAutomationHost().GetVariables().Expand(url, false);
            // Variables are expanded before decoding, so decoded text is not expanded again.
            url = StringExtensions.DecodeRegexPattern(url, false);
        }
        return url;
    }

    /// <summary>
    /// Waits until the browser is idle, then navigates to the URL.
    /// </summary>
    protected override void Execute()
    {
        if (!string.IsNullOrEmpty(GetUrl()))
        {
            WebBrowserClass browser = MacroHost.GetInstance().GetBrowser();
            BrowserNavigator navigator = MacroHost.GetInstance().GetEventRouter();
            ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
            navigator.WaitUntil(() => !navigator.IsBusy(browser), context.GetPageTimeout(), true, true);
            // For the IE plugin kinds, a full collection with finalizers releases COM objects from
            // earlier pages before navigating.
            if (MacroHost.GetProductKind() == BrowserKind.IEPluginOld || MacroHost.GetProductKind() == BrowserKind.IEPluginNew)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            object flags = Missing.Value;
            object targetFrame = Missing.Value;
            object postData = Missing.Value;
            object headers = Missing.Value;
            browser.Navigate(GetUrl(), ref flags, ref targetFrame, ref postData, ref headers);
            navigator.NavigateAndWait(browser, true);
            // The retry count is reset only after navigation has completed.
            context.SetRetryCount(0);
        }
    }
}
