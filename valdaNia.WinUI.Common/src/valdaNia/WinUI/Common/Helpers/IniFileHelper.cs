/*
 * Reads an INI-style text file once, when TheFile is set, and caches each key's value under a
 * lowercased "section#key" name, so every later lookup is a dictionary read. Section headers are
 * appended to Sections as they are met. The string, integer, double, boolean and multi-value
 * getters all resolve names the same way and return a caller-supplied default when nothing
 * matches. The parameterless constructor loads nothing until TheFile is assigned.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace valdaNia.WinUI.Common.Helpers
{
	public class IniFileHelper
	{
		private string fCommentDelimiter;

		private string fFile;

		private List<string> fSections = new List<string>();

		/// <summary>
		/// Values keyed by lowercased "section#key"; a key repeated in one section is stored as
		/// "section#key#2", then "#3" and so on.
		/// </summary>
		private Dictionary<string, string> fChapters = new Dictionary<string, string>();

		public IniFileHelper(string file, string commentDelimiter = ";")
		{
			CommentDelimiter = commentDelimiter;
			TheFile = file;
		}

		public IniFileHelper()
		{
			// An empty delimiter means no line is ever treated as a comment.
			CommentDelimiter = string.Empty;
		}

		public string CommentDelimiter
		{
			get
			{
				return fCommentDelimiter;
			}
			set
			{
				fCommentDelimiter = value;
			}
		}

		public List<string> Sections
		{
			get
			{
				return fSections;
			}
		}

		public string TheFile
		{
			get
			{
				return fFile;
			}
			set
			{
				string text = null;
				// Reset before the existence check, so naming a missing file leaves nothing loaded
				// and every getter returns its default.
				fFile = null;
				fChapters.Clear();
				if (!File.Exists(value))
				{
					return;
				}
				fFile = value;
				using (StreamReader streamReader = new StreamReader(fFile))
				{
					string text2 = string.Empty;
					string text3;
					while ((text3 = streamReader.ReadLine()) != null)
					{
						text3 = text3.Trim();
						// Skips blank lines and, when a delimiter is set, lines that start with
						// it.
						if (text3.Length != 0 && (string.IsNullOrEmpty(CommentDelimiter) || !text3.StartsWith(CommentDelimiter)))
						{
							if (text3.StartsWith("[") && text3.Contains("]"))
							{
								int num = text3.IndexOf(']');
								// The name runs to the first ']', so "[ Main ] x" gives "Main";
								// keys before any header get an empty section, as in "#name".
								text = text3.Substring(1, num - 1).Trim();
								Sections.Add(text);
							}
							else if (text3.Contains("="))
							{
								// Splits at the first '=', so "a=b=c" gives key "a" and value
								// "b=c".
								int num = text3.IndexOf('=');
								string text4 = text3.Substring(0, num).Trim();
								text2 = text3.Substring(num + 1).Trim();
								string text5 = $"{text}#{text4}".ToLower();
								// Strips one pair of enclosing double quotes.
								if (text2.Length >= 2 && text2.StartsWith("\"") && text2.EndsWith("\""))
								{
									text2 = text2.Substring(1, text2.Length - 2);
								}
								if (fChapters.ContainsKey(text5))
								{
									// Numbering starts at 2, so the first duplicate becomes "#2",
									// which is the order GetAllValues walks.
									num = 1;
									string text6;
									do
									{
										text6 = $"{text5}#{++num}";
									}
									while (fChapters.ContainsKey(text6));
									fChapters.Add(text6, text2);
								}
								else
								{
									fChapters.Add(text5, text2);
								}
							}
						}
					}
				}
			}
		}

		private bool IsValueExists(string section, string key, out string value)
		{
			string text;
			if (section.StartsWith("["))
			{
				text = $"{section}#{key}";
			}
			else
			{
				text = $"{section}#{key}";
			}
			// Lowercasing makes both the section and the key case-insensitive.
			return fChapters.TryGetValue(text.ToLower(), out value);
		}

		public string GetValue(string section, string key, string defaultValue = "")
		{
			if (!IsValueExists(section, key, out var value))
			{
				return defaultValue;
			}
			return value;
		}

		public string this[string section, string key]
		{
			get
			{
				return GetValue(section, key);
			}
		}

		public int GetInteger(string section, string key, int defaultValue = 0, int minValue = int.MinValue, int maxValue = int.MaxValue)
		{
			if (!IsValueExists(section, key, out var value))
			{
				return defaultValue;
			}
			if (!int.TryParse(value, out var result))
			{
				if (!double.TryParse(value, out var result2))
				{
					return defaultValue;
				}
				// Text like "3.9" fails the int parse and falls back to the double parse, which is
				// truncated toward zero to 3 before clamping.
				result = (int)result2;
			}
			if (result < minValue)
			{
				result = minValue;
			}
			if (result > maxValue)
			{
				result = maxValue;
			}
			return result;
		}

		public double GetDouble(string section, string key, double defaultValue = 0.0, double minValue = double.MinValue, double maxValue = double.MaxValue)
		{
			if (!IsValueExists(section, key, out var value))
			{
				return defaultValue;
			}
			if (!double.TryParse(value, out var result))
			{
				return defaultValue;
			}
			if (result < minValue)
			{
				result = minValue;
			}
			if (result > maxValue)
			{
				result = maxValue;
			}
			return result;
		}

		public bool GetBoolean(string section, string key, bool defaultValue = false)
		{
			if (!IsValueExists(section, key, out var value))
			{
				return defaultValue;
			}
			// Only "0" or text starting with F or f is false, so "no" or an empty value reads as
			// true.
			return value != "0" && !value.StartsWith("F", ignoreCase: true, null);
		}

		public string[] GetAllValues(string section, string key)
		{
			string text;
			if (section.StartsWith("["))
			{
				text = $"{section}#{key}".ToLower();
			}
			else
			{
				text = $"{section}#{key}".ToLower();
			}
			if (!fChapters.TryGetValue(text, out var value))
			{
				return null;
			}
			List<string> list = new List<string>();
			list.Add(value);
			int num = 1;
			// Stops at the first missing number and returns the values in file order.
			while (true)
			{
				string key2 = $"{text}#{++num}";
				if (!fChapters.TryGetValue(key2, out value))
				{
					break;
				}
				list.Add(value);
			}
			return list.ToArray();
		}
	}
}
