/*
 * Declares OLE drag-and-drop callbacks as a plain .NET interface with no ComImport or Guid
 * attributes; each callback returns an int under PreserveSig.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    public interface IOleDropTarget
    {
        /// <summary>
        /// pt carries both point coordinates in one unsigned 64-bit value, and pdwEffect goes in
        /// and out so the target can change the allowed effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OleDragEnter([In, MarshalAs(UnmanagedType.Interface)] object pDataObj, [In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In, MarshalAs(UnmanagedType.U8)] long pt, [In, Out] ref int pdwEffect);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OleDragOver([In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In, MarshalAs(UnmanagedType.U8)] long pt, [In, Out] ref int pdwEffect);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OleDragLeave();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OleDrop([In, MarshalAs(UnmanagedType.Interface)] object pDataObj, [In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In, MarshalAs(UnmanagedType.U8)] long pt, [In, Out] ref int pdwEffect);
    }
}
