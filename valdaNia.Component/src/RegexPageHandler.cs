/*
 * Checks the active window's address against a urlmatch command's pattern, either plain text with
 * * wildcards or a regular expression, and can store a replacement built from capture groups as
 * the extracted value. The getters parse and cache the pattern, mode, replacement and options from
 * the matched line. Execute builds the regex, reads and normalizes the address, throws
 * SaveAsException when there is no match, and otherwise fills in the replacement.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class RegexPageHandler : PageStep
{
    private String urlPatternCache;
    private String matchModeCache;
    private String replacementCache;
    /// <summary>
    /// None means not yet computed; a computed value always includes CultureInvariant, so it is
    /// built only once.
    /// </summary>
    private RegexOptions regexOptions;

    public override String GetName()
    {
        return "URLMATCH";
    }

    protected override Regex CreatePattern()
    {
        // Example: urlmatch type=regex pattern="id=(\d+)" replace="item-$1" ignorecase=yes.
        return new Regex(@"^urlmatch\s+type\s*=\s*(?'mode'text|regex)\s+pattern\s*=\s*(""(?'pattern'[^""]*)""|'(?'pattern'[^']*)')(\s+replace\s*=\s*(""(?'replace'[^""]*)""|'(?'replace'[^']*)'))?(\s+ignorecase\s*=\s*(?'ignorecase'yes|no))?$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    public String GetUrlPattern()
    {
        if (String.IsNullOrEmpty(urlPatternCache))
        {
            urlPatternCache = this.GetMatchGroups()["pattern"].Value ?? String.Empty;
            urlPatternCache = MacroHost.GetInstance().GetAutomationHost().GetVariables().Substitute(urlPatternCache, false);
            // Variables are substituted before escapes are decoded, so decoding also applies to
            // substituted text.
            urlPatternCache = StringExtensions.DecodeRegexPattern(urlPatternCache, false);
        }
        return urlPatternCache;
    }

    public String GetMatchMode()
    {
        if (String.IsNullOrEmpty(matchModeCache))
        {
            matchModeCache = this.GetMatchGroups()["mode"].Value ?? String.Empty;
        }
        return matchModeCache.ToUpperInvariant();
    }

    public String GetReplacement()
    {
        if (String.IsNullOrEmpty(replacementCache))
        {
            replacementCache = this.GetMatchGroups()["replace"].Value ?? String.Empty;
            replacementCache = MacroHost.GetInstance().GetAutomationHost().GetVariables().Substitute(replacementCache, false);
            replacementCache = StringExtensions.DecodeRegexPattern(replacementCache, false);
        }
        return replacementCache;
    }

    public RegexOptions GetRegexOptions()
    {
        if (regexOptions == RegexOptions.None)
        {
            regexOptions = RegexOptions.CultureInvariant;
            if (StringExtensions.EqualsIgnoreCase(this.GetMatchGroups()["ignorecase"].Value, "YES"))
            {
                regexOptions |= RegexOptions.IgnoreCase;
            }
        }
        return regexOptions;
    }

    protected override void Execute()
    {
        ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
        Regex regex = null;
        String pattern = this.GetUrlPattern();
        // A replacement needs capture groups, so it is rejected in text mode.
        if (!String.IsNullOrEmpty(this.GetReplacement()) && this.GetMatchMode() != "REGEX")
        {
            throw new ScriptException("A replacement can only be used with regular expression matching");
        }
        switch (this.GetMatchMode())
        {
            case "TEXT":
                // Escape turns * into \*, which is then widened to .*; for example a*b becomes
                // a.*b. The regex is not anchored, so it may match anywhere in the address.
                pattern = Regex.Escape(pattern);
                pattern = pattern.Replace(@"\*", ".*");
                regex = new Regex(pattern, this.GetRegexOptions());
                break;
            case "REGEX":
                try
                {
                    regex = new Regex(pattern, this.GetRegexOptions());
                }
                catch (Exception)
                {
                    throw new SaveAsException(this, String.Format("Invalid regular expression {0}", pattern), -1210);
                }
                break;
        }

        String url = null;
        try
        {
            // A failed read and a null address both give the same -1900 error.
            url = ElementHelper.NormalizeUrl(context.GetActiveWindow().document.url);
        }
        catch (Exception)
        {
            throw new SaveAsException(this, "Cannot read the address of the current page", -1900, true);
        }
        if (url == null)
        {
            throw new SaveAsException(this, "Cannot read the address of the current page", -1900, true);
        }

        Match match = regex.Match(url);
        if (!match.Success)
        {
            throw new SaveAsException(this, String.Format("No {0} match for {1} in the page address", this.GetMatchMode(), pattern), -1320);
        }

        if (!String.IsNullOrEmpty(this.GetReplacement()))
        {
            // Each $n is replaced by group n of the address match; $0 and numbers beyond the last
            // group stay as written. Example: pattern id=(\d+) on an address containing id=42
            // turns item-$1 into item-42.
            String result = Regex.Replace(this.GetReplacement(), @"\$(\d+)", reference =>
            {
                int index = Convert.ToInt32(reference.Groups[1].Value);
                if (index < 1 || index > match.Groups.Count - 1)
                {
                    return reference.Groups[0].Value;
                }
                return match.Groups[index].Value;
            });
            context.SetExtract(result);
        }
    }
}
