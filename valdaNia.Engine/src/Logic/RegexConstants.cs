/*
 * Regular expression patterns for parsing macro command lines, kept as compile-time string
 * constants. Shared fragments such as QuotedStr and SubParams are concatenated into larger
 * patterns, so editing a fragment changes every pattern built from it. Command splits a line into
 * its leading word and remaining text, and the per-command patterns match parameter text of that
 * shape.
 */
namespace valdaNia.Engine.Logic
{
	public class RegexConstants
	{
		/// <summary>
		/// Matches either a double-quoted string that allows only the backslash escapes 0, b, t, n,
		/// v, f, r, quote, apostrophe and backslash, or any run of non-whitespace; the \S* branch
		/// also matches empty text.
		/// </summary>
		public const string QuotedStr		= "(?:\"(?:[^\"\\\\]+|\\\\[0btnvfr\"'\\\\])*\"|\\S*)";
		/// <summary>
		/// Matches one or more name:value pairs joined by &amp;&amp;, such as NAME:q&amp;&amp;ID:"a
		/// b", or an optional lone asterisk, so empty text matches too.
		/// </summary>
		public const string SubParams		= @"(?:[-\w]+:" + QuotedStr + @"(?:&&[-\w]+:" + QuotedStr + @")*|\*?)";
		/// <summary>
		/// Each %- or $-prefixed value in a colon-separated list becomes one capture of group part,
		/// e.g. %a:$b gives two; the |$ branch matches at the end of any input, with no captures.
		/// </summary>
		public const string ContentParts	= @"^(?<part>[%$]" + QuotedStr + @")(?::(?<part>[%$]" + QuotedStr + @"))*|$";
		public const string Url				= @"(([0-9]{1,3}\.){3}[0-9]{1,3}|([0-9a-z_!~*'()-]+\.)*([0-9a-z][0-9a-z-]{0,61})?[0-9a-z]\.[a-z]{2,6})(:[0-9]{1,4})?";

		/// <summary>
		/// Group 1 is the leading word and group 2 is the text after the first whitespace, e.g. URL
		/// GOTO=x gives URL and GOTO=x.
		/// </summary>
		public const string Command						= @"^\s*(\w+)(?:\s+(.*))?$";
		public const string CommentCommand				= @"^\s*(?:'(.*))?$";
		public const string FrameCommand				= "^(F|NAME)\\s*=\\s*(\\S+)\\s*$";
		/// <summary>
		/// SetCommand and AddCommand are the same pattern: a !-prefixed name, whitespace, then a
		/// QuotedStr value.
		/// </summary>
		public const string SetCommand					= @"^(?<varname>!(\S+))\s+(?<varvalue>" + QuotedStr + @")\s*$";
		public const string AddCommand					= @"^(?<varname>!(\S+))\s+(?<varvalue>" + QuotedStr + @")\s*$";
		public const string PromptCommand				= @"^(?<text>" + QuotedStr + @")(?:\s+(?<varname>!VAR[123])(?:\s+(?<varvalue>" + QuotedStr + @"))?)?\s*$";
		public const string ProxyCommand				= @"^ADDRESS\s*=\s*(?<proxy>(http=)?(\S*)(<SP>https=(\S*))?)\s*(\s+BYPASS\s*=\s*(?<proxyBypass>.+))?$";
		public const string FilterCommand				= @"^TYPE\s*=\s*(?<type>\S+)\s+STATUS\s*=\s*(?<status>\S+)\s*$";
		/// <summary>
		/// An element is selected either by POS, TYPE, optional FORM and ATTR, or by XPATH; an
		/// optional CONTENT or EXTRACT then takes colon-joined numbers, %/$ values, or a QuotedStr.
		/// </summary>
		public const string TagCommand					= @"^(?:POS\s*=\s*(\S+)\s+TYPE\s*=\s*(\S+)(?:\s+FORM\s*=\s*(" + SubParams + "))?\\s+ATTR\\s*=\\s*(" + SubParams + @")|XPATH\s*=\s*(" + QuotedStr + @"))(?:\s+(CONTENT|EXTRACT)\s*=\s*(\d+(?::\d+)*|[%$]" + QuotedStr + @"(?::[%$]" + QuotedStr + @")*|" + QuotedStr + @"))?\s*$";
		public const string VersionCommand				= @"^(?:BUILD\s*=\s*(\S+))?(?:\s+RECORDER\s*=\s*(\S+))?\s*$";
		public const string WaitCommand					= @"^SECONDS\s*=\s*(\S+)\s*$";
		public const string FileDeleteCommand			= @"^NAME\s*=\s*(" + QuotedStr + @")\s*$";
		public const string TrayCommand					= @"^(HIDE|SHOW)\s*$";
		public const string NoParamsCommand				= @"^\s*$";
		/// <summary>
		/// T=n puts the tab value in group 2; OPEN NEW and NEW OPEN are both accepted.
		/// </summary>
		public const string TabCommand					= @"^(T\s*=\s*(\S+)|CLOSE|CLOSEALLOTHERS|OPEN|OPEN\s+NEW|NEW\s+OPEN)\s*$";
		public const string UrlCommand					= @"^GOTO\s*=\s*(" + QuotedStr + @")\s*$";
		public const string SizeCommand					= @"^X\s*=\s*(\S+)\s+Y\s*=\s*(\S+)\s*$";
		public const string StopwatchCommand			= @"^((?<startStop>START|STOP)\s+)?(?<keywordName>ID|LABEL)\s*=\s*(?<keywordValue>" + QuotedStr + @")\s*$";
		public const string SaveAsCommand				= @"^TYPE\s*=\s*(?<type>\S+)\s+FOLDER\s*=\s*(?<folder>" + QuotedStr + @")\s+FILE\s*=\s*(?<file>" + QuotedStr + @")\s*$";
		public const string ImageSearchCommand			= @"^POS\s*=\s*(?<pos>\S+)\s+IMAGE\s*=\s*(?<image>" + QuotedStr + @")\s+CONFIDENCE\s*=\s*(?<confidence>\S+)(\s+ALGORITHM\s*=\s*(?<algorithm>A|B))?\s*$";
		public const string ImageClickCommand			= @"^POS\s*=\s*(?<pos>\S+)\s+IMAGE\s*=\s*(?<image>" + QuotedStr + @")\s+CONFIDENCE\s*=\s*(?<confidence>\S+)(\s+CONTENT\s*=\s*(?<content>" + QuotedStr + @"))?(\s+ALGORITHM\s*=\s*(?<algorithm>A|B))?\s*$";

		public const string OnDialogCommand				= @"^POS\s*=\s*(?<pos>\S+)\s+BUTTON\s*=\s*(?<button>\S+)(?:\s+CONTENT\s*=\s*(?<content>" + QuotedStr + ")?)?\\s*$";
		public const string OnPrintCommand				= @"^P\s*=\s*(?<printer>\S*)(?:\s+BUTTON\s*=\s*(?<button>\S+)?)?\s*$";
		public const string OnCertificateDialogCommand	= @"^C\s*=\s*(?<certificate>\S*)(?:\s+BUTTON\s*=\s*(?<button>\S+)?)?\s*$";
		public const string OnDownloadCommand			= @"^FOLDER\s*=\s*(?<folder>" + QuotedStr + @")\s+FILE\s*=\s*(?<file>" + QuotedStr + @")(?:\s+WAIT\s*=\s*(?<wait>\S+)?)?\s*(?:CHECKSUM\s*=\s*(?<algorithm>(?:MD5)|(?:SHA1)):(?<check>\S+))?\s*$";
		public const string OnErrorDialogCommand		= @"^BUTTON\s*=\s*(?<button>\S+)\s+CONTINUE\s*=\s*(?<continue>\S+)\s*$";
		public const string OnSecurityDialogCommand		= @"^BUTTON\s*=\s*(?<button>\S+)\s+CONTINUE\s*=\s*(?<continue>\S+)\s*$";
		public const string OnWebPageDialogCommand		= @"^(MACRO\s*=\s*(?<macro>\S+)\s*)?(KEYS\s*=\s*(?<keys>" + QuotedStr + @"))?\s*$";
		public const string OnLoginCommand				= @"^USER\s*=\s*(?<user>\S+)\s+PASSWORD\s*=\s*(?<password>\S+)\s*(?:\s+RETRY\s*=\s*(?<retry>\S+)?)?\s*$";

		public const string DSCommand					= @"^CMD\s*=\s*(KEY|MOUSEWHEEL|CLICK|MOVETO|XDBLCLK|XUP|XDOWN|MDBLCLK|MUP|MDOWN|RDBLCLK|RUP|RDOWN|LDBLCLK|LUP|LDOWN|SWITCHTOPWINDOW|CLOSEWINDOW|SNAPSHOTWINDOW|MARKSNAPSHOTWINDOW)(\s+X\s*=\s*(\S+)\s+Y\s*=\s*(\S+))?(\s+CONTENT\s*=\s*(?<content>" + QuotedStr + ")?)?\\s*$";
		public const string ClickCommand				= @"^X\s*=\s*(\S+)\s+Y\s*=\s*(\S+)(\s+CONTENT\s*=\s*(\S*))?\s*$";
		public const string TagPos						= @"^R(-?\d+)$";
		public const string TagAttribute				= @"^([-\w]+):(" + QuotedStr + @")$";
		/// <summary>
		/// Not anchored at the start, so any string matches, and an (x,y) pair is captured only
		/// when the text ends with one.
		/// </summary>
		public const string DirectScreenKeyCommand		= @"(\(\d+,\d+\))?$";
		/// <summary>
		/// A wheel amount followed by coordinates, e.g. -120(10,20) yields -120, 10 and 20.
		/// </summary>
		public const string DirectScreenMouseWheelCommand = @"^(-?\d+)\((-?\d+),(-?\d+)\)$";
		public const string DirectScreenMouseCommand	= @"^(-?\d+),(-?\d+)$";
		public const string SearchCommand				= @"^(?:SOURCE\s*=\s*(?<source>(?:TXT)|(?:REGEXP)):(?<query>" + QuotedStr + @"))\s*(?:\s+IGNORE_CASE\s*=\s*(?<ignoreCase>\S+)?)?\s*(?:\s+EXTRACT\s*=\s*(?<extract>" + QuotedStr + @"))?\s*$";
	}
}
