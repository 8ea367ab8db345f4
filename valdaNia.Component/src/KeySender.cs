using System.Collections.Generic;
using valdaNia.Infrastructure.General.Utility;

/// <summary>
/// Turns a macro key string into key presses. Plain characters are sent as themselves, [n] sends a
/// raw key code, and {NAME count} sends a named key count times or triggers a special action.
/// </summary>
internal static class KeySender
{
    public static void SendKeys(System.IntPtr hwnd, string actions, ISyncDialog selecor)
    {
        var _wHandle = new ListControl(hwnd);
        List<string> commands = SplitString(actions);
        foreach (var command in commands)
        {
            int times = 1;
            int vKeyCode = GetKeyAndTimes(command, out times);

            switch (vKeyCode)
            {
                // A code of -1 closes the dialog window, and -2 waits for count seconds. For
                // example, {PAUSE-name 3} waits 3000 ms.
                case -1:
                    if (selecor != null)
                    {
                        selecor.CloseSession();
                    }
                    break;
                case -2:
                    if (selecor != null && times > 0)
                    {
                        selecor.WaitMilliseconds(times * 1000);
                    }
                    break;
                // An unknown {NAME}, or a [..] that does not parse, leaves code 0, which is still
                // sent times times.
                default:
                    // Do the key press as many times as times argument specifies
                    for (int i = 0; i < times; i++)
                    {
                        _wHandle.SendKey((System.Windows.Forms.Keys)vKeyCode);
                    }
                    break;
            }
        }
    }

    private static List<string> SplitString(string inputStr)
    {
        List<string> result = new List<string>();

        for (int cnt = 0; cnt <= inputStr.Length - 1; cnt++)
        {
            string c = inputStr.Substring(cnt, 1);

            switch (c)
            {
                case BracedChars.OpenSquareChar:

                    // An opening bracket with no closing one after it is sent as a single plain
                    // character.
                    int index = inputStr.IndexOf(BracedChars.SquareChar, cnt);

                    if (index > cnt)
                    {
                        result.Add(inputStr.Substring(cnt, index - cnt + 1));
                        // Moves the cursor to the closing character, so the loop's increment
                        // resumes just past the group.
                        cnt = index;
                    }
                    else
                    {
                        result.Add(c);
                    }
                    break;
                case BracedChars.OpenBraceChar:
                    int index1 = inputStr.IndexOf(BracedChars.BraceChar, cnt);
                    if (index1 > cnt)
                    {
                        result.Add(inputStr.Substring(cnt, index1 - cnt + 1));
                        cnt = index1;
                    }
                    else
                    {
                        result.Add(c);
                    }
                    break;
                default:
                    result.Add(c);
                    break;
            }
        }

        return result;
    }

    private static int GetKeyAndTimes(string actionstr, out int times)
    {
        times = 1;
        int vkeyCode = 0;

        // if actionstr.length is bigger than 1 then it is inside [] or {}
        if (actionstr.Length == 1)
        {
            vkeyCode = actionstr[0];
            return vkeyCode;
        }
        else if (actionstr.Length > 1)
        { 
            string actionStr;

            // The [..] form has no repeat count. Its contents must be a decimal integer.
            if (actionstr.StartsWith(BracedChars.OpenSquareChar) && actionstr.EndsWith(BracedChars.SquareChar))
            {
                actionStr = actionstr.Substring(1, actionstr.Length - 2);
                int.TryParse(actionStr, out vkeyCode);
            }
            else if (actionstr.StartsWith(BracedChars.OpenBraceChar) && actionstr.EndsWith(BracedChars.BraceChar))
            {
                actionStr = actionstr.Substring(1, actionstr.Length - 2);

                var actions = actionStr.Split(' ');

                // The last space-separated word is the count, and the first is the name. "{TAB}"
                // alone gives count 1, because "TAB" does not parse as a number.
                if (!int.TryParse(actions[actions.Length-1], out times))
                {
                    times = 1;
                }
                
                actionStr = actions[0].ToUpperInvariant();

                switch (actionStr)
                {
                    case Action.Backspace:
                        // Named keys use 0x100 plus the virtual key code. For example, 0x109 is
                        // TAB (0x09) plus 0x100, which keeps them apart from literal character
                        // codes.
                        vkeyCode = 0x108; //   BACKSPACE key
                        break;
                    case Action.Tab:
                        vkeyCode = 0x109; //   TAB key
                        break;
                    case Action.Enter:
                        vkeyCode = 0x10d; //   ENTER key
                        break;                    
                    case Action.Esc:
                        vkeyCode = 0x11b; //   ESC key
                        break;
                    case Action.PageUp:
                        vkeyCode = 0x121; //   PAGE UP key
                        break;
                    case Action.PageDown:
                        vkeyCode = 0x122; //   PAGE DOWN key
                        break;
                    case Action.End:
                        vkeyCode = 0x123; //   END key
                        break;
                    case Action.Home:
                        vkeyCode = 0x124; //   HOME key
                        break;
                    case Action.Left:  
                        vkeyCode = 0x125; //   LEFT ARROW key
                        break;
                    case Action.Up:
                        vkeyCode = 0x126; //   UP ARROW key
                        break;
                    case Action.Right:
                        vkeyCode = 0x127; //   RIGHT ARROW key
                        break;
                    case Action.Down:
                        vkeyCode = 0x128; //   DOWN ARROW key
                        break;
                    case Action.Insert:
                        vkeyCode = 0x12d; //   INS key
                        break;
                    case Action.Delete:
                        vkeyCode = 0x12e; //   DEL key
                        break;
                    case Action.EventPause:
                        vkeyCode = -2;
                        break;
                    case Action.EventDownload:
                        vkeyCode = -1;
                        break;
                }
            }
        }

        return vkeyCode;
    }        
}
