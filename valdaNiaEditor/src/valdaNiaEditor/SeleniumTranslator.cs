/*
 * Turns lines of the editor's command script into Java Selenium WebDriver statements. Translate
 * reads the selected lines, or the whole document when nothing is selected, and takes each line's
 * first word as the command. It then matches the line against the matching pattern in
 * RegexConstants. Captured values pass through RestoreReservedCharacters before they are placed
 * into the emitted Java string literals, and all output collects in one StringBuilder that is
 * returned as a single string. Lines with an unknown command are copied out as // comments, while
 * a known command whose line fails its pattern produces nothing.
 */
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
namespace valdaNiaEditor
{
    /// <summary>
    /// Holds only static members and no fields, so nothing carries over from one Translate call to
    /// the next.
    /// </summary>
    public static class SeleniumTranslator
    {
        /// <summary>
        /// Replaces every occurrence of oldValue under the given comparison by copying the text
        /// between matches, plus the replacement, into a StringBuilder. A null or empty original or
        /// oldValue returns original unchanged. Example, ignoring case: in "a&lt;br&gt;b" with
        /// oldValue "&lt;BR&gt;", the match is found at index 1, so "a" and the replacement are
        /// appended, start moves to 5, and the tail "b" is copied last.
        /// </summary>
        private static string Replace(this string original, string oldValue, string newValue, StringComparison comparisionType)
        {
            // Check inputs.
            if (string.IsNullOrEmpty(original) || string.IsNullOrEmpty(oldValue))
            {
                // Same as original.
                return original;
            }

            // found starts at -1 so that the first IndexOf, which searches from found + 1, begins
            // at index 0; start marks the first character of original not yet copied into sb.
            int found = -1;
            int start = 0;

            // Use a StringBuilder for better performance.
            StringBuilder sb = new StringBuilder();

            // Get position of first occurence.
            while ((found = original.IndexOf(oldValue, found + 1, comparisionType)) >= 0)
            {
                // Append all from start to this position.
                // Then append the replacement value.
                sb.Append(original, start, found - start);
                sb.Append(newValue);

                // Set up start index for next iteration.
                start = found + oldValue.Length;
            }

            // Append remaining characters.
            sb.Append(original, start, original.Length - start);

            // Return.
            return sb.ToString();
        }

        /// <summary>
        /// Double-quoted values are returned with the quotes removed and the body left as written.
        /// Only unquoted values get the &lt;BR&gt;, &lt;LF&gt; and &lt;SP&gt; tokens turned into
        /// the escapes \r and \n and a space. useSquareBrackets is never read.
        /// </summary>
        private static string RestoreReservedCharacters(string s, bool useSquareBrackets=false)
        {
            // RegexQuotedStr only matches when the whole value starts and ends with a double
            // quote; group 1 is everything between them, newlines included.
            var matched = RegexConstants.RegexQuotedStr.Match(s);
            if (matched.Success)
            {
                s = matched.Groups[1].Value;
            }
            else
            {
                // To break lines in the contents, insert <BR> (lowercase/uppercase is unimportant) characters into double-quoted string as in
                // "Hello<BR>world!"
                // You can also use <SP> to mean press the SPACE key during the playback and <LF> to send the LFEED key.
                // While are instructions parameters, the <BR>, <SP> and <LF> strings are special. For more information,
                // please see the valdaNia User Guide.
                s = s.Replace("<BR>", "\\r", StringComparison.InvariantCultureIgnoreCase);
                // The replacements are the two characters backslash and letter, not control
                // characters, so they read as escapes once placed inside the Java string literals
                // that Translate emits; for example a<br>b becomes a\rb as text.
                s = s.Replace("<LF>", "\\n", StringComparison.InvariantCultureIgnoreCase);
                s = s.Replace("<SP>", " ", StringComparison.InvariantCultureIgnoreCase);
            }

            return s;
        }

        /// <summary>
        /// Each line is translated on its own, with no state carried between lines. The emitted
        /// statements assign to the Java variables tabs, frames and element but never declare them.
        /// </summary>
        public static string Translate(TextAreaControl textArea)
        {
            IDocument doc = textArea.Document;

            if (doc == null)
            {
                return string.Empty;
            }

            int startLineNumber = 0;
            int endLineNumber = doc.TotalNumberOfLines - 1;

            // Only the first selection is used, and its start and end lines are translated in
            // full, including the end line when the selection stops at that line's first column.
            ISelection sel = textArea.SelectionManager.SelectionCollection.FirstOrDefault();
            if (sel != null)
            {
                startLineNumber = sel.StartPosition.Line;
                endLineNumber = sel.EndPosition.Line;
            }

            // This collects every generated statement and comment, not only CSS selectors.
            StringBuilder cssSelector = new StringBuilder();

            for (int lineNumber = startLineNumber; lineNumber <= endLineNumber; lineNumber++)
            {
                // get a piece of text from the underlying document
                LineSegment line = doc.GetLineSegment(lineNumber);
                string lineText = doc.GetText(line);

                // The command is the text before the first space. An empty line gives an empty
                // command, and a line starting with a space gives one too, so both fall to the
                // default case and are echoed as "// " lines.
                var commandAndSubparams = lineText.Split(' ');
                var command = commandAndSubparams[0];

                // Command names and all the patterns are case-sensitive, so a line starting with
                // url instead of URL is only echoed as a comment.
                switch(command)
                {
                    case "URL":
                    {
                        var matched = RegexConstants.UrlCommand.Match(lineText);
                        if (!matched.Success)
                        {
                            // continue jumps to the next iteration of the for loop, so a URL line
                            // that fails the pattern emits nothing.
                            continue;
                        }

                        var url = RestoreReservedCharacters(matched.Groups[1].Value);

                        cssSelector.AppendFormat("driver.get(\"{0}\");\r\n", url);
                        }
                        break;

                    case "TAB":
                    {
                        var matched = RegexConstants.TabCommand.Match(lineText);
                        if (!matched.Success)
                        {
                            continue;
                        }

                        // Group 1 holds the whole keyword part, such as T=3 or CLOSE; cutting at
                        // '=' and trimming leaves T or the keyword. The CLOSEALLOTHERS and OPEN
                        // forms pass the pattern but match no case below, so they emit nothing.
                        var param = matched.Groups[1].Value.Split('=')[0].Trim().ToUpperInvariant();
                        switch (param)
                        {
                            case "T":
                                {
                                    int tab = 0;
                                    // T counts from one in the script and from zero in the emitted
                                    // array index, so T=3 gives index 2. A non-numeric or zero T
                                    // leaves tab at 0, the first handle.
                                    if (int.TryParse(matched.Groups[2].Value, out tab) &&(tab > 0))
                                    {
                                        tab--;
                                    }

                                    cssSelector.AppendLine("tabs = driver.getWindowHandles();");
                                    cssSelector.AppendFormat("driver.switchTo().window(tabs.toArray(new String[0])[{0}]);\r\n", tab);
                                }
                                break;
                            case "CLOSE":
                                cssSelector.AppendLine("driver.close();\r\n");
                                break;
                        }
                    }
                    break;

                    case "FRAME":
                    {
                        var matched = RegexConstants.FrameCommand.Match(lineText);
                        if (!matched.Success)
                        {
                            continue;
                        }

                        var subCommand = matched.Groups[1].Value;
                        // The F or NAME value, with its surrounding double quotes removed if it
                        // had them.
                        var subParam = RestoreReservedCharacters(matched.Groups[2].Value);

                        switch (subCommand.ToUpperInvariant())
                        {
                            case "NAME":
                                cssSelector.AppendFormat("driver.switchTo().frame(\"{0}\");\r\n", subParam);
                                break;
                            case "F":
                                {
                                    int frameNumber = 0;
                                    // A non-numeric F value drops the line without any output.
                                    if (!int.TryParse(subParam, out frameNumber))
                                    {
                                        continue;
                                    }
                                    // Every F switch first moves up one frame level. F=0 stops
                                    // there, while F=2 then collects the elements whose tag name
                                    // is frame and switches to the one at index 1.
                                    cssSelector.AppendLine("driver.switchTo().parentFrame();");
                                    if (frameNumber > 0)
                                    {
                                        frameNumber--;
                                        cssSelector.AppendLine("frames = driver.findElements(By.tagName(\"frame\"));");
                                        cssSelector.AppendFormat("driver.switchTo().frame(frames.get({0}));\r\n", frameNumber);
                                    }
                                }
                                break;
                        }
                    }
                    break;

                    case "TAG":
                    {
                        var matched = RegexConstants.TagCommand.Match(lineText);
                        if (!matched.Success)
                        {
                            continue;
                        }

                        // Group numbers refer to the capture order in TagCommand. Groups 3 and 4
                        // (FORM and the unnamed quoted string) are read nowhere.
                        var tagPos = matched.Groups[1].Value;
                        // Groups 1, 2 and 5 are filled only in the POS/TYPE/ATTR form, group 6
                        // only with XPATH and group 7 only with SELECTOR, because those
                        // alternatives exclude each other. Group 8 is the CONTENT or EXTRACT
                        // keyword and group 9 is its value; unmatched groups read as empty
                        // strings.
                        var tagTypeParam = matched.Groups[2].Value;
                        var attrParam = matched.Groups[5].Value;
                        var selectorParam = matched.Groups[7].Value;
                        var xpathParam = matched.Groups[6].Value;
                        var extract = matched.Groups[8].Value;
                        var contentParams = matched.Groups[9].Value;

                        // Set when the line must not end with the default element.click(); it also
                        // blocks the clear and sendKeys step for CONTENT.
                        var abort = false;

                        if (!string.IsNullOrEmpty(selectorParam))
                        {
                            var selector = RestoreReservedCharacters(selectorParam);
                            // SELECTOR and XPATH values become a single findElement call with no
                            // position; in these forms only CONTENT or EXTRACT changes the steps
                            // that follow.
                            cssSelector.AppendFormat("element = driver.findElement(By.{0}(\"{1}\"));\r\n", "cssSelector", selector);
                        }
                        else if (!string.IsNullOrEmpty(xpathParam))
                        {
                            var xpath = RestoreReservedCharacters(xpathParam);
                            cssSelector.AppendFormat("element = driver.findElement(By.{0}(\"{1}\"));\r\n", "xpath", xpath);
                        }
                        else if (!string.IsNullOrEmpty(attrParam))
                        {
                            // TYPE may carry a subtype after a colon: INPUT:TEXT gives pos "input"
                            // and tagType "text", while SELECT gives pos "select" and an empty
                            // tagType. Here pos holds the tag name, not the position.
                            var typeAndSubtype = tagTypeParam.Split(':');
                            var pos = typeAndSubtype[0].ToLowerInvariant();
                            var tagType = typeAndSubtype.Length > 1 ? typeAndSubtype[1].ToLowerInvariant() : string.Empty;

                            var index = 0;
                            // POS is always present in this form. A POS that is not a number, or
                            // is 0, echoes the source line as a comment ahead of the statements
                            // and leaves index at 0.
                            if (!string.IsNullOrEmpty(tagPos))
                            {
                                if (!int.TryParse(tagPos, out index) || index == 0)
                                {
                                    cssSelector.AppendFormat("// {0}\r\n", lineText);
                                }
                            }

                            // ATTR=* picks elements by tag name alone: with TYPE=DIV, POS=1 gives
                            // findElement(By.tagName("div")) and POS=3 gives
                            // findElements(...).get(2).
                            if (attrParam == "*")
                            {
                                if (index == 1)
                                {
                                    cssSelector.AppendFormat("element = driver.findElement(By.{0}(\"{1}\"));\r\n",
                                        "tagName", pos);
                                }
                                else
                                {
                                    cssSelector.AppendFormat("element = driver.findElements(By.{0}(\"{1}\")).get({2});\r\n",
                                        "tagName", pos, index - 1);
                                }
                            }
                            else
                            {
                                // Only the first &&-separated pair is translated, so
                                // ATTR=ID:a&&NAME:b becomes By.id("a"). The value is the text
                                // between the first and second colon, so anything after a further
                                // colon is dropped.
                                var attrs = attrParam.Split(new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
                                var firstAttrKeyAndValue = attrs[0].Split(':');
                                var firstAttrKeyName = firstAttrKeyAndValue[0].ToLowerInvariant();
                                var firstAttrValueString = RestoreReservedCharacters(firstAttrKeyAndValue[1]);
                                switch (firstAttrKeyName)
                                {
                                    case "id":
                                    case "class":
                                    case "name":
                                        // id and name map straight to By.id and By.name, and class
                                        // maps to By.className. POS=1 yields one findElement call,
                                        // while POS=n yields a zero-based get(n-1) on
                                        // findElements.
                                        var byName = firstAttrKeyName == "class" ? "className" : firstAttrKeyName;
                                        if (index == 1)
                                        {
                                            cssSelector.AppendFormat("element = driver.findElement(By.{0}(\"{1}\"));\r\n",
                                                byName, firstAttrValueString);
                                        }
                                        else
                                        {
                                            cssSelector.AppendFormat("element = driver.findElements(By.{0}(\"{1}\")).get({2});\r\n",
                                                byName, firstAttrValueString, index - 1);
                                        }
                                        break;
                                    // Text lookup is possible only on anchors, through
                                    // partialLinkText. POS=1 takes the first matching link and any
                                    // other position n takes link n-1 of the matches.
                                    case "txt":
                                        if (pos == "a")
                                        {
                                            if (index == 1)
                                            {
                                                cssSelector.AppendFormat("element = driver.findElement(By.{0}(\"{1}\"));\r\n",
                                                    "partialLinkText", firstAttrValueString);
                                            }
                                            else
                                            {
                                                cssSelector.AppendFormat("element = driver.findElements(By.{0}(\"{1}\")).get({2});\r\n",
                                                    "partialLinkText", firstAttrValueString, index - 1);
                                            }
                                        }
                                        else
                                        {
                                            cssSelector.AppendFormat("// {0}\r\n", Messages.NotALink);
                                            cssSelector.AppendFormat("// {0}\r\n", lineText);
                                            abort = true;
                                        }
                                        break;
                                    default:
                                        // Any other key, for example HREF, is reported in a
                                        // comment that names the lowercased key, followed by the
                                        // source line. Abort then stops the final click and the
                                        // sendKeys step.
                                        cssSelector.AppendFormat("// {0}\r\n", string.Format(Messages.AttrNotSupported, firstAttrKeyName));
                                        cssSelector.AppendFormat("// {0}\r\n", lineText);
                                        abort = true;
                                        break;
                                }
                            }

                            // A select takes CONTENT as option choices rather than typed text, so
                            // this path emits Select calls and then sets abort, which skips both
                            // the sendKeys step and the final click.
                            if (pos == "select")
                            {
                                if (extract.ToLowerInvariant() == "content")
                                {
                                    if (!string.IsNullOrEmpty(contentParams))
                                    {
                                        // Options are separated by colons, and each one is read by
                                        // its first character: $ for visible text, % for value and
                                        // # for a one-based index. CONTENT=%a:$B emits
                                        // selectByValue("a") and then selectByVisibleText("B").
                                        var optionMatches = contentParams.Split(':');
                                        for (int nextOption = 0; nextOption < optionMatches.Length; nextOption++)
                                        {
                                            var m = optionMatches[nextOption].ToCharArray();
                                            char c = m[0]; string s = RestoreReservedCharacters(new string(m, 1, m.Length - 1));

                                            switch (c)
                                            {
                                                case '$': cssSelector.AppendFormat("(new Select(element)).selectBy{0}(\"{1}\");\r\n", "VisibleText", s); break;
                                                case '%': cssSelector.AppendFormat("(new Select(element)).selectBy{0}(\"{1}\");\r\n", "Value", s); break;
                                                // #2 becomes selectByIndex(1); a value that is not a
                                                // number is passed unquoted, as written.
                                                case '#': cssSelector.AppendFormat("(new Select(element)).selectBy{0}({1});\r\n", "Index", int.TryParse(s, out int optionNumber) ? (optionNumber - 1).ToString() : s); break;
                                                // Without a prefix the whole segment, first
                                                // character included, is used as the value, so
                                                // CONTENT=3 emits selectByValue("3").
                                                default: cssSelector.AppendFormat("(new Select(element)).selectBy{0}(\"{1}\");\r\n", "Value", RestoreReservedCharacters(optionMatches[nextOption])); break;
                                            }
                                        }
                                    }

                                    // Set even when no options were given, so a SELECT line with
                                    // CONTENT never gets a click.
                                    abort = true;
                                }
                            }
                            else if (pos == "input")
                            {
                                // Input subtypes outside the text-like list, compared without
                                // regard to case, are clicked here; a checkbox is one example. An
                                // INPUT with no subtype has an empty tagType and is clicked too.
                                // Abort then keeps CONTENT from turning into sendKeys.
                                if (!Constants.InputElementsWithContent.ToList().Exists((value) =>  string.Equals(value, tagType, StringComparison.OrdinalIgnoreCase)))
                                {
                                    cssSelector.AppendLine("element.click();");
                                    abort = true;
                                }
                            }
                        }

                        // Any CONTENT or EXTRACT suppresses the final click. TAG POS=1
                        // TYPE=INPUT:TEXT ATTR=NAME:q CONTENT=hi emits findElement(By.name("q")),
                        // then clear and sendKeys("hi").
                        if (!string.IsNullOrEmpty(extract))
                        {
                            switch (extract.ToLowerInvariant())
                            {
                                case "content":
                                    {
                                        if (!abort)
                                        {
                                            // Clear the values and insert content.
                                            cssSelector.AppendFormat("element.clear();\r\nelement.sendKeys(\"{0}\");\r\n",
                                                RestoreReservedCharacters(contentParams));
                                        }
                                        break;
                                    }
                                // EXTRACT has no translation of its own and only suppresses the
                                // click.
                                case "extract":
                                default:
                                    break;
                            }
                            abort = true;
                        }

                        if (abort)
                        {
                            continue;
                        }

                        // Reached only for TAG lines that have no CONTENT or EXTRACT and were not
                        // aborted, so a plain TAG becomes a find followed by a click.
                        cssSelector.AppendLine("element.click();");
                    }
                    break;
                    default:
                        // Unknown commands are kept in the output as Java line comments.
                        cssSelector.AppendFormat("// {0}\r\n", lineText);
                        break;
                }
            }

            return cssSelector.ToString();
        }


        /// <summary>
        /// The command patterns are built from the QuotedStr and SubParams pieces and compiled
        /// without options, so they match case-sensitively and are anchored to the whole line.
        /// </summary>
        private static class RegexConstants
        {
            /// <summary>
            /// Matches a double-quoted string with backslash escapes, an eval("...") call, or any
            /// run of non-space characters. The last branch can match zero characters, so an empty
            /// value is accepted.
            /// </summary>
            public const string QuotedStr = @"(?:""(?:[^""\\]|\\[0btnvfr""'\\])*""|eval\s*\(""(?:[^""\\]|\\[\w""'\\])*""\)|\S*)";
            /// <summary>
            /// Matches one or more key:value pairs joined by &amp;&amp;, each value being a
            /// QuotedStr, or an optional lone asterisk, so it can also match empty text.
            /// </summary>
            public const string SubParams = @"(?:[-\w]+:"+QuotedStr+@"(?:&&[-\w]+:"+QuotedStr+ @")*|\*?)";

            public static Regex UrlCommand = new Regex(@"^URL\s+GOTO\s*=\s*("+QuotedStr+@")\s*$");
            /// <summary>
            /// Group 1 is the whole keyword part and group 2 is the T value.
            /// </summary>
            public static Regex TabCommand = new Regex(@"^TAB\s+(T\s*=\s*(\S+)|CLOSE|CLOSEALLOTHERS|OPEN|OPEN\s+NEW|NEW\s+OPEN)\s*$");
            public static Regex FrameCommand = new Regex(@"^FRAME\s+(F|NAME)\s*=\s*(" + QuotedStr+@")\s*$");
            /// <summary>
            /// Exactly one of the POS/TYPE/ATTR, XPATH or SELECTOR forms must follow TAG,
            /// optionally followed by one CONTENT or EXTRACT. The value after that keyword is tried
            /// as colon-joined digits, then as $- or %-prefixed quoted strings, then as any
            /// QuotedStr.
            /// </summary>
            public static Regex TagCommand = new Regex(@"^TAG\s+"+
                @"(?:" +
                   @"POS\s*=\s*(\S+)\s+TYPE\s*=\s*(\S+)" +
                   @"(?:\s+FORM\s*=\s*(" + SubParams + @")|(" + QuotedStr + @"))?" +
                   @"\s+ATTR\s*=\s*(" + SubParams + @"|" + QuotedStr + @")" +
                  @"|" +
                   @"XPATH\s*=\s*(" + QuotedStr + @")" +
                  @"|" +
                   @"SELECTOR\s*=\s*(" + QuotedStr + @")" +
                 @")" +
                 @"(?:\s+(CONTENT|EXTRACT)\s*=\s*(\d+(?::\d+)*|[%$]" + QuotedStr + @"(?::[%$]" + QuotedStr + @")*|" + QuotedStr + @"))?" +
                 @"\s*$");

            /// <summary>
            /// \n is listed beside . because . does not match a newline, so quoted values spanning
            /// lines still match.
            /// </summary>
            public static Regex RegexQuotedStr = new Regex(@"^""((?:" + @"\n|." + @")*)""$");
        }

        private static class Constants
        {
            /// <summary>
            /// Input subtypes that keep CONTENT as typed text; the check against this list ignores
            /// case.
            /// </summary>
            public static string[] InputElementsWithContent =
            {
               "text", "password", "file", "color", "date", "datetime", "datetime-local", "email",
               "month", "number", "range", "search", "tel", "time", "url", "week"
            };

            public static string[] OtherInputElements =
            {
               "button", "submit", "reset", "image", "hidden", "radio", "checkbox"
            };
        }

        private static class Messages
        {
           /// <summary>
           /// {0} receives the lowercased attribute key.
           /// </summary>
           public const string AttrNotSupported = "WebDriver cannot find an element by {0}. Use CSS Selectors recording mode.";
           public const string NotALink= "WebDriver cannot find an element by text unless it is a link.";
        }
    }
}
