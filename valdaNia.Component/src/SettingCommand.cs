/*
 * A script step that applies one key/value setting to the running macro. CreatePattern supplies a
 * cached regex that parses the step text. GetKey and GetValue read its named groups lazily: the
 * key is upper-cased, and the value is expanded for variables and then decoded. Execute looks the
 * key up in a shared table of 47 names, each mapped to a case index, and applies the value to the
 * execution context, the event router, the event log, the logger, the clipboard or the session
 * log. Keys not in that table are stored as variables instead. Bad values raise ScriptException,
 * or StepException for the read-only data-folder case.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;

internal class SettingCommand : PageStep
{
    /// <summary>
    /// Built on the first CreatePattern call and then reused by every instance, because it is
    /// static.
    /// </summary>
    private static Regex regex;
    /// <summary>
    /// Filled by GetKey on first use; an empty result counts as not yet computed, so an empty group
    /// is re-read on each call.
    /// </summary>
    private string _name;
    /// <summary>
    /// Filled by GetValue on first use; once set, later calls return the cached text without
    /// expanding variables again.
    /// </summary>
    private string _value;

    static SettingCommand()
    {
    }

    public override string GetName()
    {
        // The step's display name comes from the string table.
        return StringTable.Get(-1313142369);
    }

    protected override Regex CreatePattern()
    {
        if (regex == null)
        {
            // Compiled once, case-insensitive and culture-invariant, so step text matches
            // regardless of letter case.
            regex = new Regex(StringTable.Get(-1313115053), RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
        return regex;
    }

    public string GetKey()
    {
        if (string.IsNullOrEmpty(_name))
        {
            // Upper-cased with the invariant culture, so the table lookup in Execute and the
            // variable names it sets are all in upper case.
            _name = this.GetMatchGroups()[StringTable.Get(-1313143948)].Value ?? string.Empty;
            _name = _name.ToUpperInvariant();
        }
        return _name;
    }

    public string GetValue()
    {
        if (string.IsNullOrEmpty(_value))
        {
            // Expansion comes before decoding, so the decoding also applies to text that came from
            // variables. The result is cached, so later changes to a variable are not seen by this
            // step.
            _value = this.GetMatchGroups()[StringTable.Get(-1313143994)].Value ?? string.Empty;
            _value = MacroHost.GetInstance().GetAutomationHost().GetVariables().ExpandVariables(_value, false);
            _value = StringExtensions.DecodeRegexPattern(_value, false);
        }
        return _value;
    }

    public int GetIntValue()
    {
        int converted;
        // int.TryParse accepts surrounding whitespace and a leading sign, so " -5 " parses to -5,
        // while "3.5", "" or text beyond the int range throws a ScriptException that names the
        // key.
        if (int.TryParse(this.GetValue(), out converted))
        {
            return converted;
        }
        throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));
    }

    protected override void Execute()
    {
        ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
        string key = this.GetKey().ToUpperInvariant();
        if (key != null)
        {
            // The name-to-index table is built once and shared through CacheHolder. It uses the
            // default case-sensitive comparer, so matching depends on the key already being
            // upper-cased. Add would throw if two names were equal. Several indices share one case
            // below, e.g. 0 and 1, so those names are aliases for the same setting.
            if (CacheHolder.SettingIndices == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(47);
                dictionary.Add(StringTable.Get(-1313142416), 0);
                dictionary.Add(StringTable.Get(-1313142461), 1);
                dictionary.Add(StringTable.Get(-1313142481), 2);
                dictionary.Add(StringTable.Get(-1313142470), 3);
                dictionary.Add(StringTable.Get(-1313142522), 4);
                dictionary.Add(StringTable.Get(-1313142509), 5);
                dictionary.Add(StringTable.Get(-1313142530), 6);
                dictionary.Add(StringTable.Get(-1313142579), 7);
                dictionary.Add(StringTable.Get(-1313142571), 8);
                dictionary.Add(StringTable.Get(-1313142599), 9);
                dictionary.Add(StringTable.Get(-1313114149), 10);
                dictionary.Add(StringTable.Get(-1313142633), 11);
                dictionary.Add(StringTable.Get(-1313142659), 12);
                dictionary.Add(StringTable.Get(-1313142714), 13);
                dictionary.Add(StringTable.Get(-1313142697), 14);
                dictionary.Add(StringTable.Get(-1313142741), 15);
                dictionary.Add(StringTable.Get(-1313142727), 16);
                dictionary.Add(StringTable.Get(-1313142777), 17);
                dictionary.Add(StringTable.Get(-1313141780), 18);
                dictionary.Add(StringTable.Get(-1313141769), 19);
                dictionary.Add(StringTable.Get(-1313141823), 20);
                dictionary.Add(StringTable.Get(-1313141847), 21);
                dictionary.Add(StringTable.Get(-1313141837), 22);
                dictionary.Add(StringTable.Get(-1313141860), 23);
                dictionary.Add(StringTable.Get(-1313141908), 24);
                dictionary.Add(StringTable.Get(-1313141889), 25);
                dictionary.Add(StringTable.Get(-1313141941), 26);
                dictionary.Add(StringTable.Get(-1313141932), 27);
                dictionary.Add(StringTable.Get(-1313141982), 28);
                dictionary.Add(StringTable.Get(-1313142006), 29);
                dictionary.Add(StringTable.Get(-1313141995), 30);
                dictionary.Add(StringTable.Get(-1313142021), 31);
                dictionary.Add(StringTable.Get(-1313142077), 32);
                dictionary.Add(StringTable.Get(-1313142091), 33);
                dictionary.Add(StringTable.Get(-1313142121), 34);
                dictionary.Add(StringTable.Get(-1313142155), 35);
                dictionary.Add(StringTable.Get(-1313142192), 36);
                dictionary.Add(StringTable.Get(-1313142219), 37);
                dictionary.Add(StringTable.Get(-1313142253), 38);
                dictionary.Add(StringTable.Get(-1313139232), 39);
                dictionary.Add(StringTable.Get(-1313139215), 40);
                dictionary.Add(StringTable.Get(-1313139236), 41);
                dictionary.Add(StringTable.Get(-1313139286), 42);
                dictionary.Add(StringTable.Get(-1313139274), 43);
                dictionary.Add(StringTable.Get(-1313139325), 44);
                dictionary.Add(StringTable.Get(-1313139311), 45);
                dictionary.Add(StringTable.Get(-1313139335), 46);
                CacheHolder.SettingIndices = dictionary;
            }
            int index;
            // A key that is not in the table skips the switch and falls through to the variable
            // assignment below. Every case in the switch ends in return or throw, so a recognized
            // key never becomes a variable.
            if (CacheHolder.SettingIndices.TryGetValue(key, out index))
            {
                switch (index)
                {
                    case 0:
                    case 1:
                        // Zero is allowed here, but negative values are rejected; the value is
                        // read in seconds and passed on in milliseconds, e.g. 30 becomes
                        // SetTimeout(30000).
                        if (this.GetIntValue() < 0)
                        {
                            throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));
                        }
                        context.SetTimeout(this.GetIntValue() * 1000);
                        return;

                    case 2:
                    case 3:
                        // Same rule as the timeout above: negative values are rejected and seconds
                        // become milliseconds, e.g. 5 becomes 5000.
                        if (this.GetIntValue() < 0)
                        {
                            throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));
                        }
                        context.SetLocalTimeout(this.GetIntValue() * 1000);
                        return;

                    case 4:
                        // Unlike the two timeouts above, zero is rejected too, so the smallest
                        // fixed timeout is 1, which becomes 1000 milliseconds.
                        if (this.GetIntValue() <= 0)
                        {
                            throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));
                        }
                        context.SetFixedTimeout(this.GetIntValue() * 1000);
                        return;

                    case 5:
                    {
                        // The value is compared upper-cased against three fixed words, one each
                        // for Slow, Medium and Fast; any other word throws.
                        string speed = this.GetValue().ToUpperInvariant();
                        if (speed != null)
                        {
                            if (speed == StringTable.Get(-1313139382))
                            {
                                context.SetSpeed(ReplaySpeed.Slow);
                                return;
                            }
                            if (speed == StringTable.Get(-1313139391))
                            {
                                context.SetSpeed(ReplaySpeed.Medium);
                                return;
                            }
                            if (speed == StringTable.Get(-1313139374))
                            {
                                context.SetSpeed(ReplaySpeed.Fast);
                                return;
                            }
                        }
                        throw new ScriptException(StringTable.Get(-1313139415));
                    }
                    case 6:
                    {
                        // One switch sets both popup and play mode to the same value; cases 7 and
                        // 8 set each one alone.
                        bool flag = this.GetBoolValue();
                        context.SetPopup(flag);
                        context.SetPlayMode(flag);
                        return;
                    }
                    case 7:
                        context.SetPopup(this.GetBoolValue());
                        return;

                    case 8:
                        context.SetPlayMode(this.GetBoolValue());
                        return;

                    case 9:
                        MacroHost.GetInstance().GetEventRouter().SetDebugMode(this.GetBoolValue());
                        return;

                    case 10:
                        // One reserved word only clears the data source. Any other value clears it
                        // and then takes the value as the new path, so a path change always starts
                        // from an empty data source.
                        if (this.GetValue().ToUpperInvariant() == StringTable.Get(-1313139428))
                        {
                            context.GetDataSource().Clear();
                            return;
                        }
                        context.GetDataSource().Clear();
                        context.SetDataSourcePath(this.GetValue());
                        return;

                    case 11:
                        context.SetDoNotShowPopups(this.GetBoolValue());
                        return;

                    case 12:
                        context.SetPopupFilter(this.GetBoolValue());
                        return;

                    case 13:
                        context.SetTagPriority(this.GetIntValue());
                        return;

                    case 14:
                        // The value must be positive and, when the context has a positive maximum,
                        // not above it: with a maximum of 10, 12 throws, while with a maximum of 0
                        // any positive value passes.
                        if (this.GetIntValue() <= 0)
                        {
                            throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));
                        }
                        if ((context.GetMaxLoop() > 0) && (this.GetIntValue() > context.GetMaxLoop()))
                        {
                            throw new ScriptException(StringTable.Get(-1313139437));
                        }
                        // Once the context's loop value is above 1, the setting is skipped without
                        // error, so it only takes effect while that value is 1 or less.
                        if (context.GetLoop() > 1)
                        {
                            return;
                        }
                        context.SetLoop(this.GetIntValue());
                        return;

                    case 15:
                    {
                        string mode = this.GetValue().ToUpperInvariant();
                        if (mode != null)
                        {
                            // The word for No is the same string-table entry that GetBoolValue
                            // reads as false.
                            if (mode == StringTable.Get(-1313126849))
                            {
                                context.SetMacroErrorIgnore(ErrorIgnoreMode.No);
                                return;
                            }
                            if (mode == StringTable.Get(-1313139533))
                            {
                                context.SetMacroErrorIgnore(ErrorIgnoreMode.Tmpkey);
                                return;
                            }
                            if (mode == StringTable.Get(-1313139580))
                            {
                                context.SetMacroErrorIgnore(ErrorIgnoreMode.Storedkey);
                                return;
                            }
                        }
                        throw new ScriptException(StringTable.Get(-1313139564));
                    }
                    case 16:
                        // The raw setting value becomes the report's message-box text.
                        context.GetReport().SetMessageBox(this.GetValue());
                        return;

                    case 17:
                    case 18:
                    case 19:
                        // Three key names share this case, and all of them write the value to the
                        // event log as one line.
                        MacroHost.GetInstance().GetEventLog().WriteLine(this.GetValue());
                        return;

                    case 20:
                        // The value is passed to the event log unchanged as its filter.
                        MacroHost.GetInstance().GetEventLog().SetLogFilter(this.GetValue());
                        return;

                    case 21:
                    case 22:
                        // Two key names map to the same log-folder setting.
                        context.SetLogFolder(this.GetValue());
                        return;

                    case 23:
                    case 24:
                        // The trace entry is written before the path changes, so it goes through
                        // the logger as it was configured beforehand.
                        Logger.LogTrace(StringTable.Get(-1313139639), new object[] { this.GetValue() });
                        Logger.SetTraceFilePath(this.GetValue());
                        return;

                    case 25:
                    case 26:
                        // After the charset is stored, the active tab is flagged as changed so the
                        // new charset is marked there as well.
                        context.SetCharset(this.GetValue());
                        context.GetActiveTab().SetCharsetChanged(true);
                        return;

                    case 27:
                        context.SetPaused(this.GetBoolValue());
                        return;

                    case 28:
                        // Inverted on purpose: a true value means logging is not suppressed.
                        SessionLog.SetLogSuppressed(!this.GetBoolValue());
                        return;

                    case 29:
                        // Stored one lower than given, e.g. 3 becomes 2 and 0 becomes -1.
                        context.GetReport().SetRefreshCount(this.GetIntValue() - 1);
                        return;

                    case 30:
                        // These keys only write a trace entry; the logged argument is the same
                        // string-table entry as this setting's own name in the table above.
                        Logger.LogTrace(StringTable.Get(-1313139649), new object[] { StringTable.Get(-1313141995) });
                        return;

                    case 31:
                        // The value is passed through without a range check, so negative numbers
                        // reach SetStepDelay.
                        context.SetStepDelay(this.GetIntValue());
                        return;

                    case 32:
                        // Same as case 30: only a trace entry is written, with this setting's own
                        // table name as its argument.
                        Logger.LogTrace(StringTable.Get(-1313139649), new object[] { StringTable.Get(-1313142077) });
                        return;

                    case 33:
                    {
                        string method = this.GetValue().ToUpperInvariant();
                        if (method == null)
                        {
                            throw new ScriptException(StringTable.Get(-1313138833));
                        }
                        if (method == StringTable.Get(-1313138768))
                        {
                            // Three words are accepted, one each for Default, Gdi and Java; any
                            // other word throws.
                            context.SetCaptureMode(CaptureMode.Default);
                        }
                        else if (method == StringTable.Get(-1313138814))
                        {
                            context.SetCaptureMode(CaptureMode.Gdi);
                        }
                        else if (method == StringTable.Get(-1313138792))
                        {
                            context.SetCaptureMode(CaptureMode.Java);
                        }
                        else
                        {
                            throw new ScriptException(StringTable.Get(-1313138833));
                        }
                        // The GDI flag follows the chosen mode and is true only for Gdi, so it
                        // never disagrees with the capture mode.
                        context.SetGdiCapture(context.GetCaptureMode() == CaptureMode.Gdi);
                        return;
                    }
                    case 34:
                    {
                        string windowMode = this.GetValue().ToUpperInvariant();
                        if (windowMode != null)
                        {
                            // Four words are accepted, one each for the NewWindowMode values;
                            // anything else throws.
                            if (windowMode == StringTable.Get(-1313138903))
                            {
                                context.SetNewWindowMode(NewWindowMode.Tabs);
                                return;
                            }
                            if (windowMode == StringTable.Get(-1313138884))
                            {
                                context.SetNewWindowMode(NewWindowMode.TabsConnected);
                                return;
                            }
                            if (windowMode == StringTable.Get(-1313138935))
                            {
                                context.SetNewWindowMode(NewWindowMode.TabsDisconnected);
                                return;
                            }
                            if (windowMode == StringTable.Get(-1313138927))
                            {
                                context.SetNewWindowMode(NewWindowMode.Popups);
                                return;
                            }
                        }
                        throw new ScriptException(StringTable.Get(-1313138974));
                    }
                    case 35:
                        context.SetDefaultConnected(this.GetBoolValue());
                        return;

                    case 36:
                        context.SetAutoIndent(this.GetBoolValue());
                        return;

                    case 37:
                        context.SetBreakEnabled(this.GetBoolValue());
                        return;

                    case 38:
                        // System.Windows.Clipboard needs the calling thread to be an STA thread.
                        Clipboard.SetText(this.GetValue());
                        return;

                    case 39:
                        // When the configuration store is read-only, the data folder cannot be
                        // changed; the StepException carries this step.
                        if (MacroHost.GetInstance().GetConfigStore().IsReadOnly())
                        {
                            throw new StepException(this, StringTable.Get(-1313139043));
                        }
                        context.SetDataFolder(this.GetValue());
                        return;

                    case 40:
                        // One reserved word, shared by cases 40 to 43, copies an edge of the
                        // browser window's bounds: Left here, then Top, Right and Bottom.
                        // Otherwise the value must be a non-negative integer, e.g. "120" sets X to
                        // 120 and "-1" throws.
                        if (this.GetValue().ToUpperInvariant() == StringTable.Get(-1313139132))
                        {
                            context.CaptureStart.X = BrowserScreenshots.GetBrowserWindowBounds().Left;
                            return;
                        }
                        if (this.GetIntValue() >= 0)
                        {
                            context.CaptureStart.X = this.GetIntValue();
                            return;
                        }
                        throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));

                    case 41:
                        if (this.GetValue().ToUpperInvariant() == StringTable.Get(-1313139132))
                        {
                            context.CaptureStart.Y = BrowserScreenshots.GetBrowserWindowBounds().Top;
                            return;
                        }
                        if (this.GetIntValue() >= 0)
                        {
                            context.CaptureStart.Y = this.GetIntValue();
                            return;
                        }
                        throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));

                    case 42:
                        if (this.GetValue().ToUpperInvariant() == StringTable.Get(-1313139132))
                        {
                            context.CaptureEnd.X = BrowserScreenshots.GetBrowserWindowBounds().Right;
                            return;
                        }
                        if (this.GetIntValue() >= 0)
                        {
                            context.CaptureEnd.X = this.GetIntValue();
                            return;
                        }
                        throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));

                    case 43:
                        if (this.GetValue().ToUpperInvariant() == StringTable.Get(-1313139132))
                        {
                            context.CaptureEnd.Y = BrowserScreenshots.GetBrowserWindowBounds().Bottom;
                            return;
                        }
                        if (this.GetIntValue() >= 0)
                        {
                            context.CaptureEnd.Y = this.GetIntValue();
                            return;
                        }
                        throw new ScriptException(string.Format(StringTable.Get(-1313142379), this.GetKey()));

                    case 44:
                        context.SetScrollLock(this.GetBoolValue());
                        return;

                    case 45:
                        MacroHost.GetInstance().GetEventRouter().SetWaitForScripts(this.GetBoolValue());
                        return;

                    case 46:
                        context.SetUseFrames(this.GetBoolValue());
                        return;
                }
            }
        }

        // Keys that match the numbered-variable pattern write into a fixed array of ten slots.
        // Group 1 picks the slot, and only 0 to 9 are stored: a number such as 12, or one too big
        // for int, is silently ignored.
        Match match = Regex.Match(this.GetKey(), StringTable.Get(-1313127268), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        if (match.Success)
        {
            int number;
            if (int.TryParse(match.Groups[1].Value, out number) && ((number >= 0) && (number < 10)))
            {
                context.GetVariables().GetNumberedVariables()[number] = this.GetValue();
            }
        }
        else
        {
            // Any other key is treated as a variable name, but an empty key or one starting with
            // '!' is rejected, so a mistyped '!' key fails here instead of creating a variable.
            if (string.IsNullOrEmpty(this.GetKey()) || (this.GetKey()[0] == '!'))
            {
                throw new ScriptException(string.Format(StringTable.Get(-1313139111), this.GetKey()));
            }
            context.GetVariables().SetVariable(this.GetKey(), this.GetValue());
        }
    }

    /// <summary>
    /// Accepts exactly two words, compared upper-cased: one reads as true and the other as false.
    /// Any other value, including an empty one, throws a ScriptException naming the upper-cased
    /// key.
    /// </summary>
    private bool GetBoolValue()
    {
        string key = this.GetValue().ToUpperInvariant();
        if (key != null)
        {
            if (key == StringTable.Get(-1313126860))
            {
                return true;
            }
            if (key == StringTable.Get(-1313126849))
            {
                return false;
            }
        }
        throw new ScriptException(string.Format(StringTable.Get(-1313139186), this.GetKey().ToUpperInvariant()));
    }
}
