/*
 * Imports the COM interface for a container window that lends border space to an in-place object
 * and learns which object is active. Each method returns an int HRESULT under PreserveSig.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using mshtml;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000115-0000-0000-C000-000000000046"), ComVisible(true)]
    public interface IOleInPlaceUIWindow
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetWindow([In, Out] ref nint phwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);

        /// <summary>
        /// The border rectangle goes in and out by reference, so caller-supplied storage receives
        /// the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetBorder([In, Out, MarshalAs(UnmanagedType.Struct)] ref tagRECT lprectBorder);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int RequestBorderSpace([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT pborderwidths);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetBorderSpace([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT pborderwidths);

        /// <summary>
        /// pActiveObject is passed by reference as an interface pointer, and pszObjName as a UTF-16
        /// string pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetActiveObject([In, MarshalAs(UnmanagedType.Interface)] ref IOleInPlaceActiveObject pActiveObject, [In, MarshalAs(UnmanagedType.LPWStr)] string pszObjName);
    }
}
