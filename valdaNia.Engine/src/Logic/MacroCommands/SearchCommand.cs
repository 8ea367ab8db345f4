/*
 * Implements SEARCH, which matches a pattern against the source of the player's target page and
 * can store chosen capture groups as extracted text. With the TXT source name, the REGEXP
 * parameter is compiled as a regular expression. With the other recognized source name, it is
 * escaped literally except for the wildcard token. A missing page source or a failed match raises
 * a playback error with its own code. An EXTRACT template such as {{1}} is filled from the match
 * groups and assigned to the player's ExtractedText.
 */
using System;
using System.Text.RegularExpressions;

using valdaNia.Utils.Helpers;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Exceptions;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class SearchCommand : Command
    {
        public static class Constants
        {
            public const string CommandName = "SEARCH";
            public const string MsgFaultyRegex = "Cannot compile regular expression REGEXP {0}";
            public const string MsgDocumentIsNull = "Could not retrieve page source";
            public const string MsgNotFound = "Source does not match {0}={1}";
            public const string MsgNotSupportedExtract = "Extract is not supported with SOURCE=TXT";
        }

        /// <summary>
        /// Cached parameter values; an empty value counts as unset and is re-read on each access.
        /// </summary>
        private string query;
        private string source;
        private string extract;
        private RegexOptions settingTextMatchingOption;

        #region [Properties] Parameters

        public SearchCommand() { }
        public SearchCommand(string arguments) : base(arguments) { }

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            get
            {
                return new Regex(RegExpressions.Search, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }

        public string Query
        {
            get
            {
                if (string.IsNullOrEmpty(query))
                {
                    query = (Parameters[Parameter.ByRegularExpression].Value ?? string.Empty);
                    query = MacroManager.Instance.Player.Variables.ExpandVariables(query);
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
                {
                    source = (Parameters[Parameter.Source].Value ?? string.Empty);
                }
                // Only the returned value is upper-cased; the cached field keeps the parameter's
                // original case.
                return source.ToUpperInvariant();
            }
        }

        public string Extract
        {
            get
            {
                if (string.IsNullOrEmpty(extract))
                {
                    extract = (Parameters[Parameter.Extract].Value ?? string.Empty);
                    extract = MacroManager.Instance.Player.Variables.ExpandVariables(extract);
                    extract = StringUtils.RestoreReservedCharacters(extract, false);
                }
                return extract;
            }
        }

        /// <summary>
        /// IgnoreCase is set only when the CaseSensitive parameter equals the resource value,
        /// compared without regard to case. Otherwise the field's default, RegexOptions.None, is
        /// returned and matching is case-sensitive. Once set, the field keeps IgnoreCase for later
        /// reads.
        /// </summary>
        public RegexOptions Options
        {
            get
            {
                if (StringUtils.EqualsNoCase(Parameters[Parameter.CaseSensitive].Value, Properties.Resources.TextMatchingOptionsVeyIgnore))
                {
                    settingTextMatchingOption = RegexOptions.IgnoreCase;
                }
                return settingTextMatchingOption;
            }
        }

        #endregion

        #region [Methods] Protected

        protected override void DoPlay()
        {
            MacroPlayer player = MacroManager.Instance.Player;
            Regex expression = null;
            string formatExpression = Query;

            //---------------------------------------
            // Check for parameter errors

            if (!string.IsNullOrEmpty(Extract))
            {
                // EXTRACT is accepted only when Source equals the TXT source name; any other
                // source throws BadParameterException before the page is read.
                if (Source != Properties.Resources.PlayAsStringParamTxtName)
                {
                    throw new BadParameterException(Constants.MsgNotSupportedExtract);
                }
            }

            string sourceType = Source;
            if (sourceType == Properties.Resources.PlayAsStringParamEreName)
            {
                // The text around each wildcard token is escaped, and the token is replaced by the
                // wildcard pattern, which is left unescaped.
                formatExpression = string.Join(Properties.Resources.WildcardReplacement, Array.ConvertAll(formatExpression.Split(new[] { Properties.Resources.DownloadParameterValue }, StringSplitOptions.None), s => Regex.Escape(s)));
                expression = new Regex(formatExpression, this.Options);
            }
            else if (sourceType == Properties.Resources.PlayAsStringParamTxtName)
            {
                try
                {
                    // A pattern that cannot be compiled is reported with code -1210 and the
                    // pattern text.
                    expression = new Regex(formatExpression, this.Options);
                }
                catch (Exception)
                {
                    throw new MacroPlaybackException(this, string.Format(Constants.MsgFaultyRegex, formatExpression), -1210);
                }
            }
            //---------------------------------------
            // Fetch the document source

            string documentSource = null;
            try
            {
                // A null source is turned into an exception, so a null result and a failed read
                // both surface as the same -1900 error.
                documentSource = HtmlDocumentHelper.GetDocumentSource(player.TargetWindow.document.url);
                if (documentSource == null) { throw new Exception(); }
            }
            catch (Exception)
            {
                throw new MacroPlaybackException(this, Constants.MsgDocumentIsNull, -1900);
            }

            // Extract the page source and query it against the regexp
            Match match = expression.Match(documentSource);
            if (!match.Success)
            {
                // A failed match reports code -1320 with the source type and the final pattern.
                throw new MacroPlaybackException(this, string.Format(Constants.MsgNotFound, Source, formatExpression), -1320);
            }


            //---------------------------------------
            // Collect any specified group

            if (!string.IsNullOrEmpty(Extract))
            {
                // Each {{n}} in the template is replaced by capture group n. Example: pattern
                // (\d+)/(\d+) matching "3/4" turns "{{1}}-{{2}}" into "3-4". A number outside 1 to
                // Groups.Count-1, such as {{0}} or {{9}} with two groups, stays in the text
                // unchanged, and a group that took no part in the match gives an empty string.
                string result = Regex.Replace(Extract, @"{{(\d+)}}", e =>
                {
                    int group = Convert.ToInt32(e.Groups[1].Value);

                    if (group < 1 || group > match.Groups.Count - 1)
                    {
                        return e.Groups[0].Value;
                    }

                    return match.Groups[group].Value;
                });

                player.ExtractedText = result;
            }
        }

        #endregion
    }
}
