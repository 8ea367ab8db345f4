/*
 * Holds macro variables and expands {{...}} tags in text. Ten numbered slots live in an array, and
 * named variables live in a dictionary keyed by upper-case name, so lookups ignore case.
 * ExpandTags replaces each tag through ExpandVariable. That method tries numbered slots, loop and
 * date tokens, then built-in keys read from the automation host, and falls back to named
 * variables. When the text starts with the JavaScript marker, expanded values are escaped and the
 * whole result is evaluated by EvalAsJs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;

[System.Reflection.DefaultMember("Item")]
public sealed class VariableStore
{
  /// <summary>
  /// Reset and the !var tokens index this array 0 to 9, so any array given to SetItems needs at
  /// least ten entries.
  /// </summary>
  private string[] m_MacroNames;
  private Dictionary<string, string> m_Values = new Dictionary<string, string>();
  /// <summary>
  /// The slots start as null and only become empty strings after Reset.
  /// </summary>
  public VariableStore()
  {
    this.SetItems(new string[10]);
  }

  public string[] GetItems()
  {
    return this.m_MacroNames;
  }

  public void SetItems(string[] value)
  {
    this.m_MacroNames = value;
  }

  /// <summary>
  /// An unknown name yields an empty string rather than an exception, and a null name throws on
  /// ToUpperInvariant.
  /// </summary>
  public string GetVariable(string name)
  {
    name = name.ToUpperInvariant();
    if (!this.m_Values.ContainsKey(name)) { return string.Empty; }
    return this.m_Values[name];
  }

  /// <summary>
  /// Names are upper-cased, so "foo" and "FOO" are one variable, and a later call overwrites the
  /// earlier value.
  /// </summary>
  public void SetVariable(string name, string value)
  {
    name = name.ToUpperInvariant();
    if (!this.m_Values.ContainsKey(name)) { this.m_Values.Add(name, value); }

    this.m_Values[name] = value;
  }

  /// <summary>
  /// Null or empty input is returned unchanged. An escaped "\&gt;" is rewritten to "&gt;~" first
  /// and restored to "&gt;" at the end, so "a\&gt;b" comes back as "a&gt;b".
  /// </summary>
  public string ExpandTags(string source, bool checkVariables)
  {
    if (string.IsNullOrEmpty(source))
    {
      return source;
    }

    source = StringExtensions.ReplaceAll(source, @"\>", @">~", StringComparison.InvariantCultureIgnoreCase);

    if (source.StartsWith("<<SCRIPTING_JAVASCRIPT>>", StringComparison.InvariantCultureIgnoreCase))
    {
      // The lazy {{(.*?)}} finds "{{a}}{{b}}" as two tags. Regex.Escape doubles backslashes and
      // writes control characters as escapes. The replaces then turn a doubled backslash-n or
      // backslash-t back into the single-backslash form, and turn an escaped CRLF into \n.
      source = Regex.Replace(source, @"{{(.*?)}}", new MatchEvaluator((Match m) =>
      {
        string text = ExpandVariable(m);
        text = Regex.Escape(text);
        text = text.Replace(StringTable.act(-1313116229), StringTable.act(-1313116237));
        text = text.Replace(StringTable.act(-1313116229), StringTable.act(-1313116237));
        text = text.Replace(@"\\n", @"\n");
        text = text.Replace(@"\\t", @"\t");
        text = text.Replace(@"\r\n", @"\n");
        return text;
      }));
      source = EvalAsJs(source);
    }
    else
    {
      // Outside script mode each tag is replaced by its expanded value as is.
      source = Regex.Replace(source, @"{{(.*?)}}", new MatchEvaluator(ExpandVariable));
    }

    // These clean-up steps run after expansion, so they also apply to any "<~" or ">~" that an
    // expanded value contains.
    source = Regex.Replace(source, @"<\~", string.Empty);
    source = StringExtensions.ReplaceAll(source, @">~", ">", StringComparison.InvariantCultureIgnoreCase);
    return source;
  }

  public void Reset()
  {
    for (int x = 0; x < 10; x++)
    {
      this.GetItems()[x] = string.Empty;
    }

    this.m_Values.Clear();
  }

  /// <summary>
  /// The checks run in a fixed order and the first match wins, so named variables are consulted
  /// last. An empty tag "{{}}" yields an empty string.
  /// </summary>
  private string ExpandVariable(Match m)
  {
    string match = m.Groups[1].Value;
    if (string.IsNullOrEmpty(match)) { return string.Empty; }

    ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();

    // The match is not anchored and takes one digit, so "!var12" reads slot 1.
    Match m1 = Regex.Match(match, @"!var([0-9])", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    if (m1.Success)
    {
      int var = 0;
      if (int.TryParse(m1.Groups[1].Value, out var) && var >= 0 && var <= 9)
      {
        return this.GetItems()[var];
      }
      else { return string.Empty; }
    }

    m1 = Regex.Match(match, StringTable.act(-1313134083), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    if (m1.Success)
    {
      int loop = 0;
      // The captured number is a one-based index into the macro script list: 1 reads item 0, while
      // 0 or anything above the count gives an empty string.
      if (int.TryParse(m1.Groups[1].Value, out loop) && loop > 0 && loop <= context.GetMacroScripts().GetCount())
      {
        return context.GetMacroScripts().GetItem(loop - 1);
      }
      else { return string.Empty; }
    }

    m1 = Regex.Match(match, @"!date([0-9])", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    if (m1.Success)
    {
      // The single digit is handed to ExpandDateTokens together with the current local time.
      return StringExtensions.ExpandDateTokens(m1.Groups[1].Value, DateTime.Now);
    }

    // Built-in keys are compared upper-cased, so "!timeout" matches as well.
    string key = match.ToUpperInvariant();
    if (key == StringTable.act(-1313134128)) { return MacroHost.GetInstance().GetBrowser().LocationURL; }
    if (key == StringTable.act(-1313142470)) { return (context.GetStepTimeout() / 1000).ToString(StringTable.act(-1313121976)); }
    if (key == StringTable.act(-1313142522)) { return (context.GetMacroTimeout() / 1000).ToString(StringTable.act(-1313121976)); }

    switch (key)
    {
      // The timeout is divided by 1000 with integer division, so 2500 becomes "2".
      case "!TIMEOUT": return (context.GetPageTimeout() / 1000).ToString(StringTable.act(-1313121976));
      case "!TIMEOUT_PAGE": return (context.GetPageTimeout() / 1000).ToString(StringTable.act(-1313121976));
      case "!TIMEOUT_STEP": return (context.GetStepTimeout() / 1000).ToString(StringTable.act(-1313121976));
      case "!MACRODIR": return context.GetMacroDirectory().ToString().ToUpperInvariant();
      case "!MACRONAME": return context.IsRecording() ? StringTable.act(-1313126860) : StringTable.act(-1313126849);
      case "!MOUSEX": return context.GetMouseCurrent().X.ToString();
      case "!MOUSEY": return context.GetMouseCurrent().Y.ToString();
      case "!MOUSEXN": return context.GetMouseBeforeNavigation().X.ToString();
      case "!MOUSEYN": return context.GetMouseBeforeNavigation().Y.ToString();
      case "!VAR":
        return string.Join(StringTable.act(-1313134271), context.GetMacroNames().ToArray());
      case "!DATASOURCEEOF": return context.IsDataSourceEnd() ? StringTable.act(-1313126860) : StringTable.act(-1313126849);
      case "!DATASOURCEOPEN": return context.IsDataSourceOpen() ? StringTable.act(-1313126860) : StringTable.act(-1313126849);
      case "!WEBBROWSER_DOCUMENTID": return context.GetActiveElement() == null ? StringTable.act(-1313121976) : context.GetActiveElement().sourceIndex.ToString();
      case "!WEBBROWSER_READYSTATE": return context.GetReadyState().ToString(StringTable.act(-1313121976));
      case "!TOTALELAPSEDTIME": return context.GetElapsedTime().TotalSeconds.ToString(StringTable.act(-1313119980), CultureInfo.InvariantCulture);
      case "!USERAGENT":
        // The warning is shown only when the count is zero and the setting is on; the user agent
        // is returned either way.
        if (context.GetUserAgentCount() == 0 && valdaNia.Core.Settings.Default.DisplayLoopWarning)
        {
          context.ShowLoopWarning();
        }
        return context.GetUserAgent().ToString();
      case "!CLIPBOARD": return System.Windows.Clipboard.GetText();
      case "!CONFIRM": return context.GetConfirmMode().ToString().ToUpperInvariant();
      case "!WAITWHENBUSY":
        return MacroHost.GetInstance().GetEventLog().GetWaitWhenBusy();
    }

    // This check uses the original text and is case-sensitive, so "!col1" falls through to the
    // named-variable lookup.
    if (match.StartsWith("!COL"))
    {
      throw new ScriptException(string.Format(StringTable.act(-1313134255), match));
    }

    return this.GetVariable(match);
  }


  /// <summary>
  /// Finds the script in source with a pattern and a named group, unescapes it and evaluates it.
  /// Source with no match is returned unchanged. Security errors, JScript errors and any other
  /// exception are each mapped to a DialogException. A JScript message prefixed "ValdaniaReturn: "
  /// gives the remainder with ErrorCode.ScriptExpectedValue.
  /// </summary>
  private string EvalAsJs(string source)
  {
    string pattern = StringTable.act(-1313134309);
    Match m = Regex.Match(source, pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    if (m.Success)
    {
      string js = m.Groups[StringTable.act(-1313134351)].Value;
      // Regex.Unescape reverses the Regex.Escape that was applied to each expanded value.
      js = Regex.Unescape(js);

      string returnValue = string.Empty;

      try
      {
        returnValue = ScriptBridge.EvaluateText(js);
      }
      catch (Exception e)
      {
        if (e is SecurityException) { throw new DialogException("Javascript evaluation is not allowed"); }
        if (e is Microsoft.JScript.JScriptException)
        {
          Microsoft.JScript.JScriptException ex = e as Microsoft.JScript.JScriptException;
          if (ex.Message.StartsWith("ValdaniaReturn: "))
          {
            string value = ex.Message.Replace("ValdaniaReturn: ", string.Empty);
            throw new DialogException(value, ErrorCode.ScriptExpectedValue);
          }
          else
          {
            throw new DialogException(string.Format("Javascript evaluation error:\n {0}", e.Message));
          }
        }
        else
        {
          throw new DialogException(e.Message, ErrorCode.Unknown);
        }
      }

      return returnValue;
    }

    return source;
  }
}
