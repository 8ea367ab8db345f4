/*
 * Pretty-prints a compact JSON string in one pass, copying every character and adding line breaks,
 * fixed indents and spaces around brackets, braces, commas and colons. Indentation does not track
 * nesting depth, so the layout fits a top-level array of flat objects.
 */
using System;
using System.Linq;
using System.Text;

namespace valdaNiaEditor.Playlist
{
    class JSONFormatter
    {
        private static readonly String NEWLINE = Environment.NewLine;
        private const String SPACE = " ";
        private const String INDENT = "    ";
        private const String DOUBLE_INDENT = "        ";

        /// <summary>
        /// For example, [{"macro":"a","loop":1}] becomes "[", then "{" indented four spaces, then
        /// "macro": "a", and "loop": 1 indented eight spaces, then "}" on a new line indented four
        /// spaces, then "]" on its own line.
        /// </summary>
        public static String JSONOutputFormatter(String input)
        {
            StringBuilder buffer = new StringBuilder();
            for (int i = 0; i < input.Length; i++) {
                char current = input[i];

                switch (current) {
                    case ']':
                        buffer.Append(NEWLINE);
                        buffer.Append(current);
                        break;
                    case '}':
                        buffer.Append(NEWLINE);
                        buffer.Append(INDENT);
                        buffer.Append(current);
                        break;
                    case '[':
                        buffer.Append(current);
                        buffer.Append(NEWLINE);
                        buffer.Append(INDENT);
                        break;
                    case '{':
                        buffer.Append(current);
                        buffer.Append(NEWLINE);
                        buffer.Append(DOUBLE_INDENT);
                        break;
                    case ',':
                        buffer.Append(current);
                        buffer.Append(NEWLINE);
                        // A comma right after a closing quote stays inside an object and gets the
                        // eight-space indent; after any other character, such as a '}' between
                        // array items, it gets the four-space indent.
                        if(input[i-1] == '"') {
                            buffer.Append(DOUBLE_INDENT);
                        } else {
                            buffer.Append(INDENT);
                        }
                        break;
                    case ':':
                        buffer.Append(current);
                        // A space is added only when the colon follows a quote, which separates a
                        // key from its value.
                        if (input[i - 1] == '"') {
                            buffer.Append(SPACE);
                        }
                        break;
                    default:
                        buffer.Append(current);
                        break;
                }
            }

            return buffer.ToString();
        }
    }
}
