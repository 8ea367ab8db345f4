/*
 * Turns one recorded "key>data" line into a macro command. The key is trimmed and uppercased, then
 * mapped to a Wait command, a typed-text command, a drag or compound command with coordinates, or
 * a generic DS command. Null means the line is skipped.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Engine.Entities.Enums;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Logic.MacroCommands;

namespace valdaNia.Engine.Logic
{
    public static class DirectScreenParser
    {
        public static Command ParseCommand(String commandStr)
        {
            // Only the first two parts are used. For "LeftClick > 5 > x", the key is "LEFTCLICK"
            // and the data is "5".
            String[] dataSplit = commandStr.Split(new[]{'>'});
            if (dataSplit.Length < 2)
            {
                return null;
            }

            String keyStr = dataSplit[0].Trim().ToUpperInvariant();
            String keyData = dataSplit[1].Trim();

            Logger.WriteDebug("IMCONN; USER MACRO: [key={0}; data={1}]", keyStr, keyData);

            // In mouse-click record mode only left and right clicks pass. A left double click is
            // treated as a single left click; every other key is dropped.
            if (MacroManager.Instance.Recorder.DSRecordMode == DSRecordMode.MouseClicks)
            {
                if (keyStr == "LEFTDOUBLECLICK")
                    keyStr = "LEFTCLICK";
                else if ((keyStr != "LEFTCLICK") && (keyStr != "RIGHTCLICK"))
                    return null;
            }

            switch (keyStr)
            {
                // key presses
                case "LEFTCLICK":
                case "RIGHTCLICK":
                case "MIDDLECLICK":
                case "LEFTDOUBLECLICK":
                case "MIDDLEDOUBLECLICK":
                case "WHEELDOWN":

                case "SHIFTLEFTCLICK":
                case "SHIFTRIGHTCLICK":
                case "SHIFTMIDDLECLICK":

                case "CTRLLEFTCLICK":
                case "CTRLRIGHTCLICK":
                case "CTRLMIDDLECLICK":

                case "ALTLEFTCLICK":
                case "ALTRIGHTCLICK":
                case "ALTMIDDLECLICK":
                    // Click keys never become DS commands. With timing on, the data becomes the
                    // wait value, so "LEFTCLICK>5" gives "Wait Mode=5"; with timing off, null is
                    // returned.
                    if(!MacroManager.Instance.Recorder.DSAddTiming)
                    {
                        return null;
                    }else
	             {
                            return new WaitCommand(String.Format("Wait Mode={0}", keyData));
	               }

                // typing
                case "WRITE":
                    // Strips one pair of enclosing quotes and then undoubles inner quotes. For
                    // example, "say ""hi""" in quotes becomes say "hi".
                    Regex noQuotes = new Regex("^(\")(.*)(\")$");
                    keyData = noQuotes.Replace(keyData, "$2");
                    keyData = keyData.Replace("\"\"", "\"");

                    return new DSCommand(String.Format("DS CMD=TYPE AT={0}", keyData));

                // dragging
                case "LEFTDRAG":
                case "RIGHTDRAG":
                case "MIDDLEDRAG":
                    // Groups 1 and 3 hold the first bracketed pair after 0x, and groups 5 and 7
                    // the second. The second pair becomes the start and the first the end:
                    // "a[0x10,0x20]->b[0x30,0x40]" gives STARTX=30 STARTY=40 ENDX=10 ENDY=20.
                    Regex pattern = new Regex(@"^.*?\[0x((\d|\w)+),0x((\d|\w)+)\]->.*?\[0x((\d|\w)+),0x((\d|\w)+)\]");

                    Match m = pattern.Match(keyData);
                    return new DSCommand(String.Format("DS CMD={0} STARTX={3} STARTY={4} ENDX={1} ENDY={2}", keyStr,
                                                       m.Groups[1], m.Groups[3], m.Groups[5], m.Groups[7]));

                case "COMPOUNDSTART":
                case "COMPOUNDEND":
                    // The title is everything before the last two 0x values. For example,
                    // "Notepad,0x1A,0x2B]" gives TITLE=Notepad X=1A Y=2B.
                    pattern = new Regex("^(.*),0x((\\d|\\w)+),0x((\\d|\\w)+)]$");
                    Match n = pattern.Match(keyData);
                    return new DSCommand(String.Format("DS CMD={0} TITLE={1} X={2} Y={3}", keyStr, n.Groups[1],
                                                       n.Groups[2], n.Groups[4]));

                default:
                    // Any other key passes through with its raw, trimmed data.
                    return new DSCommand(String.Format("DS CMD={0} DATA={1}", keyStr, keyData));
            }
        }
    }
}
