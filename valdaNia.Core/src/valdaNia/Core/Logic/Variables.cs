/*
 * Stores macro variables in three places and substitutes references to them in macro text:
 * numbered slots in Vars, a named dictionary keyed by upper-cased name, and built-in values read
 * live from MacroManager.Instance's player, directories and helpers. ExpandVariables is the entry
 * point; it runs a regex over the text and passes every match to one of three evaluators. All
 * three resolve the name through VariableReferenceRegexReplaceWithQuotes and differ only in how
 * the value is escaped afterwards. Text beginning with EVAL is then handed to EvaluateJS, which
 * runs the embedded script and turns its failures into EvalException. IsLimitedVariables cuts the
 * slot count from 10 to 3 and makes named variables throw.
 */
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using Microsoft.JScript;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic
{
    public class Variables
    {
        /// <summary>
        /// When true, only three numbered slots are allowed and the named-variable indexer throws
        /// VersionException.
        /// </summary>
        private bool _isLimitedVariables;
        /// <summary>
        /// Numbered slots read as !VARn; unset entries stay null until ClearVars fills them with
        /// empty strings.
        /// </summary>
        private string[] _vars;
        /// <summary>
        /// User-defined variables, always stored under the upper-invariant form of their name, so
        /// lookups ignore case.
        /// </summary>
        private Dictionary<string, string> _variables = new Dictionary<string, string>();
        /// <summary>
        /// Names the built-in lookup recognises; the "!" forms are separate entries, so "!LOOP" is
        /// listed but "LOOP" is not.
        /// </summary>
        private static readonly string[] _builtInVarNames = new[] { "CLIPBOARD", "CSVFILE", "CSVNCOLS", "CSVNROW", "DOWNLOADFILE", "!DOWNLOADFILE", "DOWNLOADBYTES", 
            "FILE_PASSWORD", "END_OF_PAGE", "ERRIGNORE", "EXTRACT", "EXTRACT_TEST_POPUP", "FILE_DIALOG", "IGNORE_ERRORS_ON_LOAD", 
            "FILE_LOG", "FILE_PERFORMANCE", "FILE_STOPWATCH", "!FILE_LOG", "!FILE_PERFORMANCE", "!FILE_STOPWATCH", 
            "FOLDER_DATASOURCE", "!FOLDER_DATASOURCE", "FOLDER_DOWNLOAD", "!FOLDER_DOWNLOAD", "FOLDER_LOG", "!FOLDER_LOG", "FOLDER_MACRO", "FOLDER_STOPWATCH", 
            "HTTP_ERROR_CODE", "IMAGE_X", "IMAGE_Y", "IMAGE_SEARCH_TIME", "!LOOP", "MARK_OBJECT", "PLAY_DELAY", "POS_BOTTOM_Y", "POS_TOP_X", "POS_BOTTOM_X", "POS_TOP_Y",
            "POS_SPEED", "SINGLESTEP", "STOPWATCH_HEADER", "STOPWATCH_TIME", "LAST_ELEMENT_INDEX", "LAST_ELEMENT_X", "LAST_ELEMENT_Y", 
            "!TIMEOUT_PAGE", "!TIMEOUT_DOWNLOAD", "!TIMEOUT_MACRO", "TIMEOUT_PAGE", "!TIMEOUT_STEP", "TIMEOUT_STEP", 
            "URLCURRENT", "USE_DOWNLOAD_MANAGER", "USERAGENT", "WAIT_PAGE_COMPLETE", "IGNORE_ERRORS", "IGNORE_MISSING_OBJECTS", "PERFORMANCE_HIDE_PATHS" };

        /// <summary>
        /// The array length is fixed here from InternalVarsCount, so it is 10 unless limited mode
        /// is already on.
        /// </summary>
        public Variables()
        {
            Vars = new string[InternalVarsCount];
        }

        public bool IsLimitedVariables
        {
            get { return _isLimitedVariables; }
        }

        private void SetIsLimitedVariables(bool isLimitedVariables)
        {
            _isLimitedVariables = isLimitedVariables;
        }

        public int InternalVarsCount
        {
            get { return IsLimitedVariables ? 3 : 10; }
        }

        public string[] Vars
        {
            get { return _vars; }
            set { _vars = value; }
        }

        /// <summary>
        /// Reads and writes user variables; a name never set reads as an empty string rather than
        /// failing.
        /// </summary>
        public string this[string name]
        {
            get
            {
                if(IsLimitedVariables)
                    throw new VersionException(string.Format(Strings.VARIABLE_INDEX_INVALID_FOR_THIS_VERSION, InternalVarsCount));

                name = name.ToUpperInvariant();
                if(!_variables.ContainsKey(name))
                    return string.Empty;
                return _variables[name];
            }
            set
            {
                if(IsLimitedVariables)
                    throw new VersionException(string.Format(Strings.VARIABLE_INDEX_INVALID_FOR_THIS_VERSION, InternalVarsCount));
                
                name = name.ToUpperInvariant();
                if(!_variables.ContainsKey(name))
                    _variables.Add(name, value);

                _variables[name] = value;
            }
        }

        /// <summary>
        /// Matches against the exact listed forms, so whether a "!" prefix is present decides the
        /// result.
        /// </summary>
        public static bool IsMacroVariable(string varName)
        {
            return Array.Exists(_builtInVarNames, b => b.EqualsNoCase(varName));
        }
        /// <summary>
        /// Returns null or empty input unchanged. WRAPPED_DOUBLEQUOTES is turned into real quotes
        /// for the duration of expansion and restored at the end.
        /// </summary>
        public string ExpandVariables(string s, bool surroundWithQuotes = false)
        {
            if(string.IsNullOrEmpty(s))
                return s;

            s = StringUtils.Replace(s, StringUtils.WRAPPED_DOUBLEQUOTES, "\"", StringComparison.InvariantCultureIgnoreCase);

            // The branch decides how substituted values are escaped: EVAL text gets escaping
            // suited to the script evaluator, text matching JsCharsRegex gets reserved characters
            // replaced, and anything else receives values as they are.
            if(s.StartsWith("EVAL", StringComparison.InvariantCultureIgnoreCase))
            {
                s = Regex.Replace(s, StringUtils.VAR_REFERENCE_PATTERN, VariableReferenceRegexReplaceEval);
                // References are replaced before evaluation, so the script sees the values and not
                // the reference syntax.
                s = EvaluateJS(s);
            }
            else if(StringUtils.JsCharsRegex().IsMatch(s))
                s = Regex.Replace(s, StringUtils.VAR_REFERENCE_PATTERN, VariableReferenceRegexReplaceNoQuotes);
            else
                s = Regex.Replace(s, StringUtils.VAR_REFERENCE_PATTERN, VariableReferenceRegexReplaceWithQuotes);

            // Strips whatever UNSET_VARS_REGEXP matches after substitution, so those references
            // leave no text behind.
            s = Regex.Replace(s, StringUtils.UNSET_VARS_REGEXP, string.Empty);
            s = StringUtils.Replace(s, "\"", StringUtils.WRAPPED_DOUBLEQUOTES, StringComparison.InvariantCultureIgnoreCase);

            return s;
        }

        /// <summary>
        /// Clears only the first InternalVarsCount slots and every named variable; built-in values
        /// are not touched.
        /// </summary>
        public void ClearVars()
        {
            for (int i = 0; i < InternalVarsCount; i++)
            {
                Vars[i] = string.Empty;
            }
            _variables.Clear();
        }

        /// <summary>
        /// Built-ins come first, then named variables, then numbered slots keyed by VARIABLE_FORMAT
        /// with their index. Each Concat feeds ToDictionary, which throws on a repeated key.
        /// </summary>
        public Dictionary<string, string> GetAllVariables()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (var builtInVarName in _builtInVarNames)
            {
                // Each built-in value is read live, so the result is a snapshot taken at call
                // time.
                result.Add(builtInVarName, GetBuiltInVarByName(builtInVarName));
            }

            result = result.Concat(_variables).ToDictionary(b => b.Key, b => b.Value);

            var vars = new Dictionary<string, string>();
            for (var index = 0; index < Vars.Length; index++)
            {
                // Slots that were never assigned are skipped, while slots cleared to empty are
                // included.
                if(Vars[index] != null)
                    vars.Add(string.Format(Strings.VARIABLE_FORMAT, index), Vars[index]);
            }

            result = result.Concat(vars).ToDictionary(b => b.Key, b => b.Value);

            return result;
        }

        /// <summary>
        /// Turns live player and manager state into text. Flags become yes/no through ToYesNo, enum
        /// values are upper-cased, and timeouts are divided by 1000 before formatting.
        /// </summary>
        private string GetBuiltInVarByName(string varName)
        {
            var player = MacroManager.Instance.Player;

            switch (varName.ToUpperInvariant())
            {
                case "CLIPBOARD":
                    return System.Windows.Forms.Clipboard.GetText();

                case "CSVFILE":
                    return player.CsvDataProvider.FileName;

                case "CSVNCOLS":
                    return player.CsvDataProvider.FieldCount.ToString();

                case "CSVNROW":
                    return player.CsvDataProvider.CurrentRecordIndex.ToString();

                case "DOWNLOADFILE":
                case "!DOWNLOADFILE":
                    return player.DownloadedFileName;
               
                case "DOWNLOADBYTES":
                    return player.DownloadedBytes.ToString("0");

                case "ERRIGNORE":
                    // Reports yes only when both the error flag and the load-error flag are set.
                    return (player.IgnoreErrors && player.IgnoreLoadErrors).ToYesNo();

                case "EXTRACT":
                    return String.Join(Strings.MACRO_EXTRACT_DELIMITER, player.ExtractedValues.ToArray());

                case "EXTRACT_TEST_POPUP":
                    return player.ExtractTestPopup.ToYesNo();
                
                case "FILE_DIALOG":
                    return player.ExtractDialog.ToYesNo();
                
                case "FILE_PASSWORD":
                    return player.EncryptionPasswordMode.ToString().ToUpperInvariant();

                case "END_OF_PAGE":
				    return player.EndOfPage.ToString("0");

                case "IGNORE_ERRORS_ON_LOAD":
                    return MacroManager.Instance.WaitHelper.FailOnAllNavigateErrors.ToYesNo();

                case "FOLDER_DATASOURCE":
                case "!FOLDER_DATASOURCE":
                    return MacroManager.Instance.Directories.FolderDataSources;

                case "FOLDER_DOWNLOAD":
                case "!FOLDER_DOWNLOAD":
                    return MacroManager.Instance.Directories.FolderDownloads;

                case "FOLDER_MACRO":
                    return MacroManager.Instance.Directories.FolderMacros;

                case "FOLDER_LOG":
                case "!FOLDER_LOG":
                    return MacroManager.Instance.Directories.FolderLogs;

                case "FOLDER_STOPWATCH":
                    return MacroManager.Instance.Directories.FolderStopwatch;

                case "FILE_LOG":
                case "!FILE_LOG":
                    return Logger.LogFileName;

                case "FILE_PERFORMANCE":
                case "!FILE_PERFORMANCE":
                    return player.PerformanceLogFile;

                case "FILE_STOPWATCH":
                case "!FILE_STOPWATCH":
                    return StopwatchLogger.StopwatchFileName;

                case "HTTP_ERROR_CODE":
                    return MacroManager.Instance.WaitHelper.HttpErrorCode.ToString();

                case "IMAGE_X":
                    return player.ImagePos.X.ToString();

                case "IMAGE_Y":
                    return player.ImagePos.Y.ToString();

                case "IMAGE_SEARCH_TIME":
                    return player.ImagesearchElapsedTime.TotalMilliseconds.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);

                case "!LOOP":
                    return player.LoopCounter.ToString();

                case "MARK_OBJECT":
                    return player.MarkObject.ToYesNo();

                case "PLAY_DELAY":
                    // The value is cast to double before dividing, so 1500 gives "1.500"; the
                    // current culture picks the decimal separator.
                    return ((double)player.PlaybackDelay/1000).ToString("0.000");

                case "POS_BOTTOM_Y":
                    return player.BottomRight.Y.ToString();

                case "POS_BOTTOM_X":
                    return player.BottomRight.X.ToString();

                case "POS_TOP_Y":
                    return player.TopLeft.Y.ToString();

                case "POS_TOP_X":
                    return player.TopLeft.X.ToString();

                case "POS_SPEED":
                    return player.PlaybackSpeed.ToString().ToUpperInvariant();

                case "STOPWATCH_TIME":
                    return player.LastStopwatchTime.TotalSeconds.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);

                case "SINGLESTEP":
                    return player.SingleStep.ToYesNo();

                case "STOPWATCH_HEADER":
                    return (!StopwatchLogger.OmitHeader).ToYesNo();

                case "LAST_ELEMENT_INDEX":
                    // Reports "0" when no element has been recorded yet.
                    return player.LastElement == null ? "0" : player.LastElement.sourceIndex.ToString();

                case "LAST_ELEMENT_X":
                    return player.LastElementCoordinates.X.ToString();
                
                case "LAST_ELEMENT_Y":
                    return player.LastElementCoordinates.Y.ToString();
                
                case "!TIMEOUT_DOWNLOAD":
                    // Formatted with no decimals, so the result is the value divided by 1000 and
                    // shown as a whole number.
                    return ((double)(player.TimeoutDownload/1000)).ToString("0");

                case "!TIMEOUT_PAGE":
                case "TIMEOUT_PAGE":
                    return ((double)(player.TimeoutPage/1000)).ToString("0");
                
                case "!TIMEOUT_STEP":
                case "TIMEOUT_STEP":
                    return ((double)(player.TimeoutStep/1000)).ToString("0");
                
                case "!TIMEOUT_MACRO":
                    return ((double)(player.TimeoutMacro/1000)).ToString("0");
                
                case "URLCURRENT":
                    return MacroManager.Instance.WebBrowser.LocationURL;
                
                case "USE_DOWNLOAD_MANAGER":
                    return player.UseDownloadManager.ToYesNo();
                
                case "USERAGENT":
                    return player.UserAgent;
                
                case "WAIT_PAGE_COMPLETE":
                    return MacroManager.Instance.WaitHelper.IsWaitingPageComplete.ToYesNo(); 

                case "PERFORMANCE_HIDE_PATHS":
                    return PerformanceLogger.HideLocalPaths.ToYesNo();

                case "IGNORE_MISSING_OBJECTS":
                    return player.IgnoreLoadErrors.ToYesNo();

                case "IGNORE_ERRORS":
                    return player.IgnoreErrors.ToYesNo();

                // An unknown name with a "!" prefix is an error, while any other unknown name
                // returns null.
                default:
                    if (varName.StartsWith("!"))
                        throw new BadParameterException(string.Format(Strings.INVALID_VARIABLE, varName));

                    return null;
            }
        }

        /// <summary>
        /// The resolved value is escaped so it can sit inside the script text; EvaluateJS later
        /// runs Regex.Unescape on the extracted script, so the escaping here must survive that
        /// step.
        /// </summary>
        private string VariableReferenceRegexReplaceEval(Match b)
        {
            string replacement = Regex.Escape(VariableReferenceRegexReplaceWithQuotes(b)).Replace(@"\""", @"\""\""")
                .Replace(@"\""", @"\""\""").Replace(@"""", @"\""").Replace("'", @"\'").Replace(" ", @"\040");
            return replacement;
        }
        
        /// <summary>
        /// Same lookup as the plain evaluator, with reserved characters replaced through
        /// StringUtils.
        /// </summary>
        private string VariableReferenceRegexReplaceNoQuotes(Match b)
        {
            string replacement = StringUtils.ReplaceReservedCharacters(VariableReferenceRegexReplaceWithQuotes(b));
            return replacement;
        }

        /**
         * Method which is invoked by ExpandVariables for every match of macro variable in string.
         * It should NOT be invoked manually!
         */
        private string VariableReferenceRegexReplaceWithQuotes(Match b)
        {            
            // Group 1 of VAR_REFERENCE_PATTERN holds the bare name; an empty name expands to
            // nothing.
            string varName = b.Groups[1].Value;

            if(string.IsNullOrEmpty(varName))
                return string.Empty;

            var player = MacroManager.Instance.Player;

            // variable is {{!VAR123}}
            Match m1 = Regex.Match(varName, @"^!VAR([0-9]+)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (m1.Success)
            {
                int varIndex;
                // Slots are zero-based and bounded by InternalVarsCount. With three slots, !VAR2
                // returns Vars[2], !VAR3 falls through to empty, and !VAR4 throws below. A number
                // too large for int fails TryParse and leaves varIndex at 0, giving empty.
                if (int.TryParse(m1.Groups[1].Value, out varIndex) &&
                    varIndex >= 0 && varIndex < InternalVarsCount)
                    return Vars[varIndex];

                if (IsLimitedVariables && varIndex > InternalVarsCount)
                    throw new BadParameterException(string.Format(Strings.VARIABLE_INDEX_INVALID_FOR_THIS_VERSION, InternalVarsCount));

                return string.Empty;
            }

            // variable is {{column1}}
            Match m2 = Regex.Match(varName, @"^COLUMN([0-9]+)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (m2.Success)
            {
                int colIndex;
                // Columns are one-based and limited by the CSV field count, capped at
                // InternalVarsCount in limited mode. For example, with 5 fields and limited mode
                // on, endVar is 3, so COLUMN3 reads field index 2.
                int endVar = IsLimitedVariables ? Math.Min(player.CsvDataProvider.FieldCount, InternalVarsCount) : player.CsvDataProvider.FieldCount;
                if (int.TryParse(m2.Groups[1].Value, out colIndex) &&
                    colIndex > 0 && colIndex <= endVar)
                    return player.CsvDataProvider.GetFieldValue(colIndex-1);

                // Continuing the example, COLUMN4 throws, while COLUMN0 or a column past the field
                // count in full mode returns empty.
                if (IsLimitedVariables && colIndex > InternalVarsCount)
                    throw new BadParameterException(string.Format(Strings.VARIABLE_INDEX_INVALID_FOR_THIS_VERSION, InternalVarsCount));

                return string.Empty;
            }

            // variable is {{eval_date:yyymmdd}}
            Match m3 = Regex.Match(varName, @"^EVAL_DATE:([_/\.\\A-Za-z0-9 ]+)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            // The captured format is applied to the current local time on every expansion.
            if (m3.Success)
            {
                return StringUtils.FormatDateString(m3.Groups[1].Value, DateTime.Now, false);
            }

            // Only names starting with "!" reach the built-in lookup; a built-in listed without
            // "!" (CLIPBOARD, URLCURRENT and so on) is looked up by its name without it.
            if(varName.StartsWith("!"))
                return GetBuiltInVarByName(IsMacroVariable(varName.Substring(1)) ? varName.Substring(1) : varName);

            // Any remaining name is a user variable, so in limited mode this throws
            // VersionException.
            return this[varName];
        }

        /// <summary>
        /// If EVAL_JS_PATTERN does not match, the already-substituted text is returned unchanged.
        /// </summary>
        private string EvaluateJS(string s)
        {
            var m = Regex.Match(s, StringUtils.EVAL_JS_PATTERN, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (m.Success)
            {
                string js = m.Groups[StringUtils.EVAL_JS_GROUP_NAME].Value;
                
                // Undoes one level of backslash escaping, including that added by
                // VariableReferenceRegexReplaceEval.
                js = Regex.Unescape(js);
                
                string result = string.Empty;
                try
                {
                    result = att_ups.JavaScriptEvaluator.Eval(js);
                }
                catch (Exception e)
                {
                    // Errors are mapped to EvalException in order: SecurityException gets a fixed
                    // message, a script error gets its message normalised, and anything else keeps
                    // its message with the Unspecified code.
                    if(e is System.Security.SecurityException)
                        throw new Exceptions.EvalException("Invalid function call.");
                    
                    if (e is JScriptException)
                    {
                        JScriptException jsex = e as Microsoft.JScript.JScriptException;
                        // A message that already begins with "Error: " loses that prefix and gets
                        // the EvalError code; any other message gains the prefix and uses the
                        // constructor's default code.
                        if(jsex.Message.StartsWith("Error: "))
                            throw new Exceptions.EvalException(jsex.Message.Replace("Error: ",string.Empty), Entities.Enums.MacroErrorCodes.EvalError);
                        else
                            throw new Exceptions.EvalException(string.Format("Error: {0}", e.Message));
                    }
                    else
                        throw new Exceptions.EvalException(e.Message, Entities.Enums.MacroErrorCodes.Unspecified);
                }

                return result;
            }

            return s;
        }
    }
}
