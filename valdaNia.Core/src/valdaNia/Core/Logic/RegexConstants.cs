/*
 * Holds the regular-expression source strings used to read script lines: Command splits a line
 * into a command word and its argument text, and each per-command pattern then matches that
 * argument text. Most patterns are built by concatenating the shared EvalOrQuoted value pattern,
 * so changing it changes every command that embeds it. The constants are plain strings and carry
 * no regex options of their own.
 */
namespace valdaNia.Core.Logic
{
    /// <summary>
    /// All members are compile-time constants, so string concatenation between them is resolved at
    /// compile time.
    /// </summary>
    public class RegexConstants
    {
        /// <summary>
        /// Three alternatives are tried left to right: a double-quoted string whose backslash
        /// escapes are limited to 0 b t n v f r, quotes and backslash; an eval("...") call; or any
        /// run of non-whitespace, possibly empty. Because the last alternative can match nothing,
        /// this group always succeeds, and a value containing spaces is kept whole only when it is
        /// quoted.
        /// </summary>
        public const string EvalOrQuoted = "(?:\"(?:[^\"\\\\]|\\\\[0btnvfr\"'\\\\])*\"|eval\\s*\\(\"(?:[^\"\\\\]|\\\\[\\w\"'\\\\])*\"\\)|\\S*)";
        /// <summary>
        /// Same pattern as EvalOrQuoted under a second name.
        /// </summary>
        public const string QuotedStr = EvalOrQuoted;

        /// <summary>
        /// Matches name:value pairs joined by &amp;&amp;, such as NAME:q&amp;&amp;ACTION:go, or
        /// else a single optional asterisk, which also lets it match an empty string.
        /// </summary>
        public const string SubParams = "(?:[-\\w]+:" + EvalOrQuoted + "(?:&&[-\\w]+:" + EvalOrQuoted + ")*|\\*?)";

        /// <summary>
        /// The trailing |$ is a top-level alternative, so besides a colon-separated run of %- or
        /// $-prefixed parts, the pattern also succeeds at the end of any string with no part
        /// captures.
        /// </summary>
        public const string ContentParts = "^(?<part>[%$]" + EvalOrQuoted + ")(?::(?<part>[%$]" + EvalOrQuoted + "))*|$";

        /// <summary>
        /// Not anchored, so it finds a host inside longer text: a dotted quad, or dot-separated
        /// labels ending in a 2 to 6 letter suffix, followed by an optional port of up to four
        /// digits.
        /// </summary>
        public const string Url = @"" +
            "(" +
            // IP Address
                @"([0-9]{1,3}\.){3}[0-9]{1,3}" +
            @"|" +
                @"([0-9a-z_!~*'()-]+\.)*([0-9a-z][0-9a-z-]{0,61})?[0-9a-z]\.[a-z]{2,6}" +
            @")" +
            @"(:[0-9]{1,4})?";

        #region Command Parsing

        /// <summary>
        /// Group 1 is the command word and group 2 the rest after whitespace, for example "TAG
        /// POS=1" gives "TAG" and "POS=1"; group 2 is unset when there are no arguments.
        /// </summary>
        public const string Command = "^\\s*(\\w+)(?:\\s+(.*))?$";
        /// <summary>
        /// Matches a blank line or one starting with an apostrophe, capturing the text after it.
        /// </summary>
        public const string CommentCommand = "^\\s*(?:'(.*))?$";

        // Browser Commands

        public const string FrameCommand = "^(F|NAME)\\s*=\\s*(" + EvalOrQuoted + ")\\s*$";
        /// <summary>
        /// The name is the first non-whitespace run, so a value with spaces must be quoted to be
        /// matched.
        /// </summary>
        public const string SetCommand = "^(?<varname>(\\S+))\\s+(?<varvalue>(" + EvalOrQuoted + "))\\s*$";

        /// <summary>
        /// Identical to SetCommand.
        /// </summary>
        public const string AddCommand = "^(?<varname>(\\S+))\\s+(?<varvalue>(" + EvalOrQuoted + "))\\s*$";

        // Dialog and Prompt Commands

        /* PROMPT */
        public const string PromptCommand = "^(?<text>" + EvalOrQuoted + ")" +
            "(?:\\s+(?<varname>!VAR(?<varindex>[0-9]))" +
            "(?:\\s+(?<varvalue>" + EvalOrQuoted + "))?)?" +
            "\\s*$";

        /// <summary>
        /// Anchored only at the start, so anything after the first value is ignored.
        /// </summary>
        public const string DisplayCommand = "^(?<message>" + EvalOrQuoted + ")";

        // Browser Command

        public const string ProxyCommand = "^ADDRESS\\s*=\\s*(?<proxy>(http=)?(\\S*)(<SP>https=(\\S*))?)\\s*" +
            "(\\s+BYPASS\\s*=\\s*(?<proxyBypass>.+))?$";

        /// <summary>
        /// Both values are single non-whitespace tokens, in the fixed order TYPE then STATUS.
        /// </summary>
        public const string FilterCommand = "^TYPE\\s*=\\s*(?<type>\\S+)\\s+STATUS\\s*=\\s*(?<status>\\S+)\\s*$";

        /* TAG */
        public const string TagCommand = "^(?:POS\\s*=\\s*(\\S+)\\s+TYPE\\s*=\\s*(\\S+)"
            + "(?:\\s+FORM\\s*=\\s*(" + SubParams + "|" + EvalOrQuoted + "))?"
            + "\\s+ATTR\\s*=\\s*(" + SubParams + "|" + EvalOrQuoted + ")"
            + "|XPATH\\s*=\\s*(" + EvalOrQuoted + ")"
            + "|SELECTOR\\s*=\\s*(" + EvalOrQuoted + "))"
            + "(?:\\s+(CONTENT|EXTRACT)\\s*=\\s*(\\d+(?::\\d+)*|[%$]" + EvalOrQuoted + "(?::[%$]" + EvalOrQuoted + ")*|" + EvalOrQuoted + "))?\\s*$";

        /// <summary>
        /// Both parts are optional, so an empty argument string matches.
        /// </summary>
        public const string VersionCommand = "^(?:BUILD\\s*=\\s*(\\S+))?(?:\\s+RECORDER\\s*=\\s*(\\S+))?\\s*$";

        // Frame/System Commands
        public const string WaitCommand = "^SECONDS\\s*=\\s*(\\S+)\\s*$";
        /// <summary>
        /// The name must be the only argument.
        /// </summary>
        public const string FileDeleteCommand = "^NAME\\s*=\\s*(" + EvalOrQuoted + ")\\s*$";

        /// <summary>
        /// Accepts exactly HIDE or SHOW.
        /// </summary>
        public const string TrayCommand = "^(HIDE|SHOW)\\s*$";

        /// <summary>
        /// Matches only empty or whitespace-only argument text.
        /// </summary>
        public const string NoParamsCommand = "^\\s*$";

        // Shortcut Commands
        public const string TabCommand = "^(T\\s*=\\s*(\\S+)|CLOSE|CLOSEALLOTHERS|OPEN|OPEN\\s+NEW|NEW\\s+OPEN)\\s*$";

        /// <summary>
        /// GOTO takes one value, quoted when it contains spaces.
        /// </summary>
        public const string UrlCommand = "^GOTO\\s*=\\s*(" + EvalOrQuoted + ")\\s*$";

        // Window Command
        public const string SizeCommand = "^X\\s*=\\s*(\\S+)\\s+Y\\s*=\\s*(\\S+)\\s*$";

        /* STOPWATCH */
        /* ALLOWS: ID and LABEL to be either eval or quoted value */
        public const string StopwatchCommand = "^((?<startStop>START|STOP)\\s+)?(?<keywordName>ID|LABEL)"
            + "\\s*=\\s*(?<keywordValue>" + EvalOrQuoted + ")\\s*$";

        // Screenshot
        public const string SaveAsCommand = "^TYPE\\s*=\\s*(?<type>\\S+)\\s+" +
                "FOLDER\\s*=\\s*(?<folder>" + EvalOrQuoted + ")\\s+FILE\\s*=\\s*(?<file>" + EvalOrQuoted + ")\\s*$";

        /// <summary>
        /// Unlike SaveAsCommand, TYPE here is restricted to BROWSER or PAGE.
        /// </summary>
        public const string ScreenshotCommand = "^TYPE\\s*=\\s*(?<type>BROWSER|PAGE)"
                + "\\s+FOLDER\\s*=\\s*(?<folder>" + EvalOrQuoted + ")\\s+FILE"
                + "\\s*=\\s*(?<file>" + EvalOrQuoted + ")\\s*$";
        // Image Commands

        /* IMAGESEARCH */
        public const string ImageSearchCommand =
            "^POS\\s*=\\s*(?<pos>\\S+)\\s+" +
            "IMAGE\\s*=\\s*(?<image>" + EvalOrQuoted + ")\\s+" +
            "CONFIDENCE\\s*=\\s*(?<confidence>\\S+)" +
            "(\\s+FAIL\\s*=\\s*(?<fail>YES|NO))?" +
            "(\\s+ALGORITHM\\s*=\\s*(?<algorithm>[A-E]))?\\s*$";

        /* IMAGECLICK */
        public const string ImageClickCommand =
            "^POS\\s*=\\s*(?<pos>\\S+)\\s+" +
            "IMAGE\\s*=\\s*(?<image>" + EvalOrQuoted + ")\\s+" +
            "CONFIDENCE\\s*=\\s*(?<confidence>\\S+)" +
            "(\\s+CONTENT\\s*=\\s*(?<content>" + EvalOrQuoted + "))?" +
            "(\\s+ALGORITHM\\s*=\\s*(?<algorithm>[A-E]))?\\s*$";

        // Dialog Commands
        public const string OnDialogCommand = "^POS\\s*=\\s*(?<pos>\\S+)\\s+" +
            "BUTTON\\s*=\\s*(?<button>\\S+)" +
            "(?:\\s+CONTENT\\s*=\\s*(?<content>" + EvalOrQuoted + ")?)?\\s*$";

        /// <summary>
        /// SAVEAS follows only optional whitespace, and the printer and button values may be empty.
        /// </summary>
        public const string OnPrintCommand = "^P\\s*=\\s*(?<printer>\\S*)" +
            "(?:\\s+BUTTON\\s*=\\s*(?<button>\\S+)?)?\\s*" +
            "(SAVEAS\\s*=\\s*(?<saveas>" + EvalOrQuoted + "))?\\s*$";

        public const string OnCertificateDialogCommand = "^C\\s*=\\s*(?<certificate>\\S*)" +
            "(?:\\s+BUTTON\\s*=\\s*(?<button>\\S+)?)?\\s*$";

        /// <summary>
        /// Either a FOLDER and FILE form with optional WAIT, CHECKSUM and SIZE, or CANCEL=YES or NO
        /// with no spaces around the equals sign. For CHECKSUM=MD5:abc, algorithm is MD5 and check
        /// is abc.
        /// </summary>
        public const string OnDownloadCommand = "^(FOLDER\\s*=\\s*(?<folder>" + EvalOrQuoted + ")" +
            "\\s+FILE\\s*=\\s*(?<file>" + EvalOrQuoted + ")"
            + "(?:\\s+WAIT\\s*=\\s*(?<wait>\\S+)?)?\\s*"
            + "(?:CHECKSUM\\s*=\\s*(?<algorithm>(?:MD5)|(?:SHA1)):(?<check>\\S+))?\\s*"
            + "(?:SIZE\\s*=\\s*(?<size>\\S+))?\\s*"
            + "|CANCEL=(?<cancel>YES|NO))$";

        /// <summary>
        /// BUTTON is optional but, when given, must come before CONTINUE and be separated by at
        /// least one space.
        /// </summary>
        public const string OnErrorDialogCommand = "^(?:BUTTON\\s*=\\s*(?<button>\\S+)\\s+?)?CONTINUE\\s*=\\s*(?<continue>\\S+)\\s*$";

        /// <summary>
        /// Same shape as OnErrorDialogCommand.
        /// </summary>
        public const string OnScriptErrorCommand = "^(?:BUTTON\\s*=\\s*(?<button>\\S+)\\s+?)?CONTINUE\\s*=\\s*(?<continue>\\S+)\\s*$";

        /// <summary>
        /// Same shape as OnErrorDialogCommand.
        /// </summary>
        public const string OnSecurityDialogCommand = "^(?:BUTTON\\s*=\\s*(?<button>\\S+)\\s+?)?CONTINUE\\s*=\\s*(?<continue>\\S+)\\s*$";

        /// <summary>
        /// Same shape as the error pattern, with DISALLOW in place of BUTTON.
        /// </summary>
        public const string OnInsecureConnectionCommand = "^(?:DISALLOW\\s*=\\s*(?<disallow>\\S+)\\s+?)?CONTINUE\\s*=\\s*(?<continue>\\S+)\\s*$";

        /// <summary>
        /// Both parts are optional, so an empty argument string matches.
        /// </summary>
        public const string OnWebPageDialogCommand = "^(MACRO\\s*=\\s*(?<macro>\\S+)\\s*)?" +
            "(KEYS\\s*=\\s*(?<keys>" + EvalOrQuoted + "))?\\s*$";

        /// <summary>
        /// USER and PASSWORD values are single tokens without spaces.
        /// </summary>
        public const string OnLoginCommand = "^USER\\s*=\\s*(?<user>\\S+)\\s+PASSWORD\\s*=\\s*(?<password>\\S+)\\s*" +
            "(?:\\s+RETRY\\s*=\\s*(?<retry>\\S+)?)?\\s*$";
        // Direct Commands
        public const string DSCommand = "^CMD\\s*=\\s*(KEY|MOUSEWHEEL|CLICK|MOVETO|XDBLCLK|XUP|XDOWN|MDBLCLK|MUP|MDOWN|RDBLCLK|RUP|RDOWN|LDBLCLK|LUP|LDOWN|SWITCHTOPWINDOW|CLOSEWINDOW|SNAPSHOTWINDOW|MARKSNAPSHOTWINDOW)" +
                "(\\s+X\\s*=\\s*(\\S+)\\s+Y\\s*=\\s*(\\S+))?" +
                "(\\s+CONTENT\\s*=\\s*(?<content>" + EvalOrQuoted + ")?)?\\s*$";

        /// <summary>
        /// The CONTENT value may be empty.
        /// </summary>
        public const string ClickCommand = "^X\\s*=\\s*(\\S+)" +
                "\\s+Y\\s*=\\s*(\\S+)(\\s+CONTENT\\s*=\\s*(\\S*))?\\s*$";

        // Parameters
        public const string TagPos = "^R(-?\\d+)$";

        /// <summary>
        /// For "TXT:hello world", EvalOrQuoted first takes "hello", $ then fails, and backtracking
        /// to .+ captures "hello world".
        /// </summary>
        public const string TagAttribute = "^([-\\w]+):(" + EvalOrQuoted + "|.+)$";

        /// <summary>
        /// Unanchored at the start, so it matches any string; group 1 holds a trailing "(x,y)" only
        /// when present.
        /// </summary>
        public const string DirectScreenKeyCommand = "(\\(\\d+,\\d+\\))?$";
        /// <summary>
        /// For "-3(100,200)", the groups are -3, 100 and 200.
        /// </summary>
        public const string DirectScreenMouseWheelCommand = "^(-?\\d+)\\((-?\\d+),(-?\\d+)\\)$";
        public const string DirectScreenMouseCommand = "^(-?\\d+),(-?\\d+)$";

        /// <summary>
        /// SOURCE is TXT or REGEXP followed by a colon and the query, then optional IGNORE_CASE and
        /// EXTRACT.
        /// </summary>
        public const string SearchCommand = "^(?:SOURCE\\s*=\\s*(?<source>(?:TXT)|(?:REGEXP)):(?<query>" + EvalOrQuoted + "))\\s*"
            + "(?:\\s+IGNORE_CASE\\s*=\\s*(?<ignoreCase>\\S+)?)?\\s*"
            + "(?:\\s+EXTRACT\\s*=\\s*(?<extract>" + EvalOrQuoted + "))?\\s*$";

        /// <summary>
        /// Keywords are lower-case and the pattern is unanchored.
        /// </summary>
        public const string EventCommand = "type\\s*=\\s*(?<type>" + EvalOrQuoted + ")"
            + "(?:\\s+(?<localizer>selector|xpath)\\s*=\\s*(?<query>" + EvalOrQuoted + "))?"
            + "(?:\\s+(?<kind>button|key|char|point)\\s*=\\s*(?<content>" + EvalOrQuoted + "))?"
            + "(?:\\s+modifiers\\s*=\\s*(?<modifiers>" + EvalOrQuoted + "))?";

        /// <summary>
        /// The s sits outside the kind group, so "keys=..." captures kind as "key"; button has no
        /// plural form.
        /// </summary>
        public const string EventsCommand = "type\\s*=\\s*(?<type>" + EvalOrQuoted + ")"
            + "(?:\\s+(?<localizer>selector|xpath)\\s*=\\s*(?<query>" + EvalOrQuoted + "))?"
            + "(?:\\s+(?<kind>key|char|point)s\\s*=\\s*(?<content>" + EvalOrQuoted + "))?"
            + "(?:\\s+modifiers\\s*=\\s*(?<modifiers>" + EvalOrQuoted + "))?";
        #endregion
    }
}
