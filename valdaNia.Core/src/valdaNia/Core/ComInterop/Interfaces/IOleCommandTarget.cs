/*
 * Imports the COM command-routing interface: QueryStatus reports command state and Exec runs a
 * command, both returning raw HRESULTs under PreserveSig.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using valdaNia.Core.ComInterop.Structs;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComVisible(true), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B722BCCB-4E68-101B-A2BC-00AA00404770")]
    public interface IOleCommandTarget
    {
        /// <summary>
        /// The group GUID and the command text travel as raw pointers, so zero passes null; prgCmds
        /// marshals as a reference to one OLECMD that is updated in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int QueryStatus([In] nint pguidCmdGroup, [In, MarshalAs(UnmanagedType.U4)] uint cCmds, [In, Out, MarshalAs(UnmanagedType.Struct)] ref OLECMD prgCmds, [In, Out] nint pCmdText);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int Exec([In] nint pguidCmdGroup, [In, MarshalAs(UnmanagedType.U4)] uint nCmdID, [In, MarshalAs(UnmanagedType.U4)] uint nCmdExecOpt, [In] nint pvaIn, [In, Out] nint pvaOut);
    }
}
