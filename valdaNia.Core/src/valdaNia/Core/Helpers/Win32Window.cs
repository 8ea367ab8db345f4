using System;
using System.Windows.Forms;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// A window of any process, known by its handle; WindowWrapper builds its calls on it.
    /// </summary>
    public class Win32Window : IWin32Window
    {
        public Win32Window(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; protected set; }
    }
}
