/*
 * Searches the current page's source for a query and can store text built from the match's groups
 * in the player's ExtractedText. SOURCE=TXT treats the query as literal text in which "*" matches
 * any run of characters; SOURCE=HTML treats it as a regular expression. The source comes from
 * HtmlDocumentHelper for the target window's URL, or from the browser document's outerHTML when
 * that read is refused. A failed match is retried against outerHTML. Property values are parsed
 * lazily and cached.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class SearchCommand : Command
    {
        #region Fields

        private string query;
        private string source;
        private string extract;

        private RegexOptions regexOptions;

        #endregion

        #region Properties

        public override string Name
        {
            get { return "SEARCH"; }
        }

        protected override Regex Regex
        {
            // Groups, named as the properties read them: query, SOURCE, then optional CASE and
            // EXTRACT; the query must begin and end with non-space text.
            get { return new Regex(@"^SEARCH\s+(?<QUERY>\S.*\S)\s+SOURCE\s*=\s*(?<SOURCE>.+?)(?:\s+CASE\s*=\s*(?<CASE>\S+))?(?:\s+EXTRACT\s*=\s*(?<extract>.+?))?\s*$",
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        public string Query
        {
            get
            {
                if (string.IsNullOrEmpty(query))
                {
                    query = Parameters["QUERY"].Value ?? string.Empty;
                    query = MacroManager.Instance.Player.Variables.ExpandVariables(query, false);
                    query = StringUtils.RestoreReservedCharacters(query, false);
                }

                return query;
            }
        }

        public string Source
        {
            get
            {
                if (string.IsNullOrEmpty(source))
                    source = Parameters["SOURCE"].Value ?? string.Empty;
                // The cached value keeps its original case; it is uppercased on every read so
                // comparisons with "TXT" and "HTML" ignore case.
                return source.ToUpperInvariant();
            }
        }

        public string Extract
        {
            get
            {
                if (string.IsNullOrEmpty(extract))
                {
                    extract = Parameters["extract"].Value ?? string.Empty;
                    // References other than {{!EXTRACT_REGEX_n}}, which DoPlay fills from the match,
                    // are expanded here.
                    extract = Regex.Replace(extract, @"\{\{(?!!EXTRACT_REGEX_\d+\}\})[^{}]*\}\}", m => MacroManager.Instance.Player.Variables.ExpandVariables(m.Value, false));
                    extract = StringUtils.RestoreReservedCharacters(extract, false);
                }

                return extract;
            }
        }

        public RegexOptions Options
        {
            get
            {
                // None marks "not computed yet"; CultureInvariant is always added, so the result
                // is never None and is built only once.
                if (regexOptions == RegexOptions.None)
                {
                    regexOptions = RegexOptions.CultureInvariant;
                    // Only CASE=IGNORECASE, in any letter case, makes the search case-insensitive.
                    if (StringUtils.EqualsNoCase(Parameters["CASE"].Value, "IGNORECASE"))
                        regexOptions |= RegexOptions.IgnoreCase;
                }
                return regexOptions;
            }
        }

        #endregion

        #region Methods

        protected override void DoPlay()
        {
            MacroPlayer player = MacroManager.Instance.Player;
            var query = Query;

            if (!string.IsNullOrEmpty(Extract))
            {
                // EXTRACT is checked before the page is read, so a bad combination fails without
                // touching the browser.
                if (Source != "HTML")
                    throw new BadParameterException("The EXTRACT parameter may only be used with SOURCE=HTML");

            }

            Regex regex = null;
            switch (Source)
            {
                case "TXT":
                    // Example: "price * USD" escapes to "price\ \*\ USD", and the replacement
                    // turns it into "price\ .+?\ USD", so each "*" matches one or more characters
                    // lazily.
                    query = Regex.Escape(query);
                    query = query.Replace("\\*", ".+?");
                    regex = new Regex(query, Options);
                    break;
                case "HTML":
                    try
                    {
                        // Only HTML queries can be malformed patterns; that case is reported as an
                        // invalid filter (-1210).
                        regex = new Regex(query, Options);
                    }
                    catch (Exception)
                    {
                        throw new MacroPlaybackException(this, string.Format("Invalid search filter “{0}”.", query), -1210);
                    }
                    break;
            }

            string source = null;
            string outerHTML = null;

            try
            {
                // If access is refused, source stays null and outerHTML is used below.
                source = HtmlDocumentHelper.GetDocumentSource(player.TargetWindow.document.url);
            }
            catch (UnauthorizedAccessException)
            {
                // Skip if we don't have access, we'll refer outerHTML later
            }

            try
            {
                var htmlDocument = (mshtml.HTMLDocument) MacroManager.Instance.WebBrowser.Document;
                outerHTML = htmlDocument.documentElement.outerHTML;

                // When both reads yield null, the generic exception is turned into the
                // not-initialized error (-1900) by the catch below.
                source = source ?? outerHTML;
                if (source == null)
                    throw new Exception();
            }
            catch (Exception)
            {
                throw new MacroPlaybackException(this,
                    MacroManager.Instance.Localization.CommandFailedNotInitialized,
                    -1900, true);
            }

            var match = regex.Match(source);
            
            // A query that fails against the fetched source is retried against the live document
            // markup.
            if (!match.Success)
                match = regex.Match(outerHTML);

            if (!match.Success)
                throw new MacroPlaybackException(this, string.Format("Failed to search {0} for the expression “{1}”.", Source, query), -1320);

            if (!string.IsNullOrEmpty(Extract))
            {
                // Example: with two capture groups, {{!EXTRACT_REGEX_2}} becomes group 2's text,
                // while {{!EXTRACT_REGEX_0}} or {{!EXTRACT_REGEX_3}} stays as literal text.
                var ex = Regex.Replace(Extract, @"\{\{!EXTRACT_REGEX_(\d+)\}\}", m =>
                {
                    int group = Convert.ToInt32(m.Groups[1].Value);
                    if (group < 1 || group > (match.Groups.Count - 1))
                        return m.Groups[0].Value;
                    return match.Groups[group].Value;
                });

                player.ExtractedText = ex;
            }
        }

        #endregion
    }
}
