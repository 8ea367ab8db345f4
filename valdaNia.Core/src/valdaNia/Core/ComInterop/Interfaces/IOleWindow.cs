/*
 * Imports the COM window interface; because PreserveSig is absent, failed HRESULTs throw, and the
 * window handle comes back as an out value.
 */
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000114-0000-0000-C000-000000000046")]
    public interface IOleWindow
    {
        void GetWindow(out nint phwnd);

        void ContextSensitiveHelp([In] bool fEnterMode);
    }
}
