using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Accessibility;
using mshtml;

namespace valdaNia.Core.WinApi.Declarations
{
    /// <summary>
    /// shell32.dll: known folders.
    /// </summary>
    public static class Shell32Dll
    {
        [DllImport("shell32.dll")]
        public static extern uint SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr pszPath);
    }

    /// <summary>
    /// ole32.dll: bind contexts for URL monikers.
    /// </summary>
    public static class Ole32Dll
    {
        [DllImport("ole32.dll")]
        public static extern int CreateBindCtx(uint reserved, out IBindCtx ppbc);

        /// <summary>Draws an OLE object (the page) into a device context.</summary>
        [DllImport("ole32.dll")]
        public static extern int OleDraw([MarshalAs(UnmanagedType.IUnknown)] object pUnk, uint dwAspect, IntPtr hdcDraw, ref System.Drawing.Rectangle lprcBounds);
    }

    /// <summary>
    /// oleacc.dll: the document behind a browser window, and the window behind an accessible object.
    /// </summary>
    public static class OleAccDll
    {
        [DllImport("oleacc.dll", PreserveSig = true)]
        public static extern int ObjectFromLresult(uint lResult, ref Guid riid, IntPtr wParam, [MarshalAs(UnmanagedType.Interface)] ref IHTMLDocument2 ppvObject);

        [DllImport("oleacc.dll")]
        public static extern int WindowFromAccessibleObject(IAccessible pacc, out IntPtr phwnd);

        [DllImport("oleacc.dll")]
        public static extern int AccessibleObjectFromWindow(IntPtr hwnd, uint dwObjectID, ref Guid riid, [MarshalAs(UnmanagedType.Interface)] ref IAccessible ppvObject);

        [DllImport("oleacc.dll")]
        public static extern int AccessibleChildren(IAccessible paccContainer, int iChildStart, int cChildren, [Out] object[] rgvarChildren, out int pcObtained);
    }

    /// <summary>
    /// ieframe.dll: whether this process runs in the browser's protected mode.
    /// </summary>
    public static class IeFrameDll
    {
        [DllImport("ieframe.dll")]
        public static extern int IEIsProtectedModeProcess(out bool pbResult);
    }
}
