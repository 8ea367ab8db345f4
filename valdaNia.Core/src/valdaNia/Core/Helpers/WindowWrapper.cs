/*
 * Wraps a native window handle with members that query the window (class name, text, styles,
 * control ID, rectangles, visibility) and drive it through window messages (set text, close,
 * WM_COMMAND, key input, activation). Child lookups walk the window tree with FindWindowEx. They
 * go down a chain of class names, across the bands of a ReBarWindow32 child, or across direct
 * children for counting. Every member works on the Handle given to the base class; the only cached
 * state is the control ID, read once on first use.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valdaNia.Core.ComInterop;
using valdaNia.Core.Entities;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.WinAPI.Constants;
using valdaNia.Core.WinAPI.Structs;
using System.Threading;

namespace valdaNia.Core.Helpers
{
    public class WindowWrapper : Win32Window
    {
        /// <summary>
        /// Indexes for GetWindowLongPtr that select the style and extended style values.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;

        private const uint WM_ACTIVATE = 0x0006;
        private const uint WM_SETTEXT = 0x000C;
        private const uint WM_GETTEXT = 0x000D;
        private const uint WM_GETTEXTLENGTH = 0x000E;
        private const uint WM_CLOSE = 0x0010;
        private const uint WM_KEYDOWN = 0x0100;
        private const uint WM_CHAR = 0x0102;
        private const uint WM_COMMAND = 0x0111;

        private const int WA_ACTIVE = 1;
        /// <summary>
        /// Flag bit that SendKey treats as marking an extended key; it is stripped before the key
        /// code is sent.
        /// </summary>
        private const int KEY_EXTENDED = 0x100;

        public WindowWrapper(IntPtr handle) : base(handle)
        {
        }

        public IntPtr Parent
        {
            get { return User32Dll.GetParent(Handle); }
        }

        public uint WindowThreadID
        {
            get { return User32Dll.GetWindowThreadProcessId(Handle, IntPtr.Zero); }
        }

        public WindowStyles WindowStyle
        {
            // The long pointer is narrowed to int before the enum cast, keeping the low 32 bits.
            get { return (WindowStyles)(int)User32Dll.GetWindowLongPtr(Handle, GWL_STYLE); }
        }

        public WindowExStyles WindowExStyle
        {
            get { return (WindowExStyles)(int)User32Dll.GetWindowLongPtr(Handle, GWL_EXSTYLE); }
        }

        public string ClassName
        {
            get
            {
                // Class names longer than the 255-character buffer come back cut short.
                var sb = new StringBuilder(255);
                User32Dll.GetClassName(Handle, sb, sb.Capacity);
                return sb.ToString();
            }
        }

        public string WindowText
        {
            get
            {
                // The length is asked for first and the buffer sized one larger for the
                // terminating null, e.g. 5 characters give a capacity of 6.
                var textLength = User32Dll.SendMessage(Handle, WM_GETTEXTLENGTH, IntPtr.Zero, IntPtr.Zero);
                var sb = new StringBuilder(textLength.ToInt32() + 1);
                User32Dll.SendMessage(Handle, WM_GETTEXT, (IntPtr)sb.Capacity, sb);
                return sb.ToString();
            }
            set
            {
                var sb = new StringBuilder(value);
                User32Dll.SendMessage(Handle, WM_SETTEXT, IntPtr.Zero, sb);
            }
        }

        public string WindowTitle
        {
            get
            {
                var sb = new StringBuilder(255);
                User32Dll.GetWindowText(Handle, sb, sb.Capacity);
                return sb.ToString();
            }
        }

        /// <summary>
        /// The ID is read on first access and then kept for the wrapper's lifetime, so a later
        /// change to the window's ID is not seen.
        /// </summary>
        public int ControlId => controlId ?? (controlId = User32Dll.GetDlgCtrlID(Handle)).Value;

        private int? controlId;

        public RECT WindowRect
        {
            // The result of GetWindowRect is not checked; whatever the out value holds is
            // returned.
            get { User32Dll.GetWindowRect(Handle, out var z); return z; }
        }

        public RECT ClientRect
        {
            get { User32Dll.GetClientRect(Handle, out var z); return z; }
        }

        public bool IsWindow()
        {
            return Convert.ToBoolean(User32Dll.IsWindow(Handle));
        }

        public bool IsWindowEnabled()
        {
            return Convert.ToBoolean(User32Dll.IsWindowEnabled(Handle));
        }

        public bool IsWindowVisible()
        {
            return Convert.ToBoolean(User32Dll.IsWindowVisible(Handle));
        }

        public void Close()
        {
            User32Dll.SendMessage(Handle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        public void PlaceOutside()
        {
            // The RECT is turned into width and height, and the window moves left by twice its
            // width at the same top. Left 100 and Right 500 give width 400 and a new Left of -800.
            var r = WindowRect;
            r.Right -= r.Left;
            r.Left = -2 * r.Right;
            r.Bottom -= r.Top;
            User32Dll.MoveWindow(Handle, r.Left, r.Top, r.Right, r.Bottom, true);
        }

        public IntPtr GetDlgItem(int nIDDlgItem)
        {
            return User32Dll.GetDlgItem(Handle, nIDDlgItem);
        }

        public IntPtr GetChildWindow(IntPtr hwndChildAfter, string className, string windowName)
        {
            return User32Dll.FindWindowEx(Handle, hwndChildAfter, className, windowName);
        }

        public IntPtr GetChildWindowByClassNames(params string[] classNames)
        {
            return GetChildWindowByClassNames(false, classNames);
        }

        public IntPtr GetChildWindowByClassNames(bool visible, params string[] classNames)
        {
            // Each class name searches the direct children of the window found in the previous
            // step, so ("A", "B") finds the first A child, then the first B child under it. Zero
            // comes back as soon as a step finds nothing or, when visible is true, finds a hidden
            // window. An empty list returns this window's own handle.
            IntPtr hCurWnd = Handle;
            foreach (var className in classNames)
            {
                    hCurWnd = User32Dll.FindWindowEx(hCurWnd, IntPtr.Zero, className, null);
                    if (hCurWnd == IntPtr.Zero || (visible && !User32Dll.IsWindowVisible(hCurWnd)))
                        return IntPtr.Zero;
            }
            return hCurWnd;
        }

        public IntPtr SendWMCommand(IntPtr wParam, IntPtr lParam) // sends message
        {
            return User32Dll.SendMessage(Handle, WM_COMMAND, wParam, lParam);
        }

        public IntPtr PostWMCommand(IntPtr wParam, IntPtr lParam) // posts message
        {
            // Posting returns at once without waiting for the window to handle the command.
            return User32Dll.PostMessage(Handle, WM_COMMAND, wParam, lParam);
        }

        public void SetFocus()
        {
            // The helper is created with this handle before SetFocus and disposed right after it.
            using (var hlpr = new AttachThreadInputHelper(Handle))
            {
                User32Dll.SetFocus(Handle);
            }
        }

        public void Activate()
        {
            // WM_ACTIVATE is posted, so the call returns before the window processes it.
            User32Dll.PostMessage(Handle, WM_ACTIVATE, (IntPtr)WA_ACTIVE, IntPtr.Zero);
        }

        public bool EnumChildWindows(User32Dll.EnumWindowsProc lpEnumFunc, IntPtr lParam)
        {
            return User32Dll.EnumChildWindows(Handle, lpEnumFunc, lParam);
        }

        public IntPtr FindVistaControl(string className, int index)
        {
            // Looks under the first ReBarWindow32 child, taking each band child in turn and the
            // first control of the given class inside it.
            var hWndRebar = GetChildWindow(IntPtr.Zero, "ReBarWindow32", null);
            if (hWndRebar == IntPtr.Zero)
                return IntPtr.Zero;

            IntPtr hWndChildAfter = IntPtr.Zero;
            int i = 0;
            while (true)
            {
                var hWndCmdBar = User32Dll.FindWindowEx(hWndRebar, hWndChildAfter, null, null);
                if (hWndCmdBar == IntPtr.Zero)
                    return IntPtr.Zero;

                var hWndControl = User32Dll.FindWindowEx(hWndCmdBar, IntPtr.Zero, className, null);
                // index is one-based and counts only bands holding a match. An index of zero or
                // less never matches, so the loop runs until the bands run out and returns zero.
                if (hWndControl != IntPtr.Zero && ++i == index)
                    return hWndControl;

                hWndChildAfter = hWndCmdBar;
            }
        }
        public int CountVistaControls(string className)
        {
            var hWndChildAfter = IntPtr.Zero;
            int i = 0;
            while (true)
            {
                // Unlike FindVistaControl, this walks this window's own direct children and counts
                // those with at least one direct child of className.
                var hWndRebar = GetChildWindow(hWndChildAfter, null, null);
                if (hWndRebar == IntPtr.Zero)
                    return i;

                if (User32Dll.FindWindowEx(hWndRebar, IntPtr.Zero, className, null) != IntPtr.Zero)
                    i++;

                hWndChildAfter = hWndRebar;
            }
        }
        public int CountChildControls(string className)
        {
            var hWndChildAfter = IntPtr.Zero;
            int i = 0;
            while (true)
            {
                // FindWindowEx sees only direct children, so nested controls of the class are not
                // counted.
                var hWnd = GetChildWindow(hWndChildAfter, className, null);
                if (hWnd == IntPtr.Zero)
                    return i;
                i++;
                hWndChildAfter = hWnd;
            }
        }
        /// <summary>
        /// Tests if all controls with specified IDs exist.
        /// </summary>
        /// <param name="items">Array/list of item IDs</param>
        public bool TestDlgItems(params int[] items)
        {
            // An empty list returns true.
            return items.All(b => GetDlgItem(b) != IntPtr.Zero);
        }

        public void SendKey(Keys key)
        {
            var bExtended = false;
            var nVKey = (int)key;

            // For example, Keys.A (65) with this bit set is sent as code 65 and treated as
            // extended.
            if ((nVKey & KEY_EXTENDED) > 0)
            {
                bExtended = true;
                nVKey &= ~KEY_EXTENDED;
            }
            // Codes outside 1 to 255 after stripping are dropped without sending. This includes
            // any key combined with a modifier, e.g. Keys.Shift | Keys.A is 0x10041.
            if (nVKey > 0 && nVKey <= 0xFF)
            {
                Thread.Sleep(Cts.WAIT_TIME_AFTER_SEND_KEY);         //If we're sending more than one key successively, we have to pause

                // Keys.Enter (13) goes out as WM_KEYDOWN with a repeat count of 1 in lParam;
                // Keys.A (65) goes out as WM_CHAR with 65 as the character.
                if (bExtended || (int)key < 32)     //For extended and control keys use WM_KEYDOWN, for normal keys use WM_CHAR
                    User32Dll.PostMessage(this.Handle, WM_KEYDOWN, (IntPtr)nVKey, (IntPtr)1);   //1 only once
                else
                    User32Dll.PostMessage(this.Handle, WM_CHAR, (IntPtr)nVKey, IntPtr.Zero);
            }
        }

        private static class Cts
        {
            /// <summary>
            /// Delay in milliseconds before each key. It is public and writable, so a change
            /// affects all later sends.
            /// </summary>
            public static int WAIT_TIME_AFTER_SEND_KEY = 10;
        }
    }
}
