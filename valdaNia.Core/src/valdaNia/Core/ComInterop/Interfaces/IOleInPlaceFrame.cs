/*
 * Imports the COM interface for the frame window that hosts an in-place object, covering border
 * space, shared menus, status text, modeless state and accelerators. Its first six methods repeat
 * IOleInPlaceUIWindow's order, because a flat .NET declaration must reproduce the inherited vtable
 * slots. Every method returns an int HRESULT under PreserveSig.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using valdaNia.Core.WinAPI.Structs;
using mshtml;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true), Guid("00000116-0000-0000-C000-000000000046")]
    public interface IOleInPlaceFrame
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetWindow([In, Out] ref nint phwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);

        /// <summary>
        /// Here GetBorder marks the rectangle as out-only, while IOleInPlaceUIWindow passes it in
        /// and out.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetBorder([Out, MarshalAs(UnmanagedType.Struct)] out tagRECT lprectBorder);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int RequestBorderSpace([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT pborderwidths);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetBorderSpace([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT pborderwidths);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetActiveObject([In, MarshalAs(UnmanagedType.Interface)] ref IOleInPlaceActiveObject pActiveObject, [In, MarshalAs(UnmanagedType.LPWStr)] string pszObjName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int InsertMenus([In] nint hmenuShared, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object lpMenuWidths);

        /// <summary>
        /// The menu handles and the active-object window travel as raw handles, so zero passes a
        /// null handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetMenu([In] nint hmenuShared, [In] nint holemenu, [In] nint hwndActiveObject);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int RemoveMenus([In] nint hmenuShared);

        /// <summary>
        /// The status text marshals as a null-terminated UTF-16 pointer for the duration of the
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetStatusText([In, MarshalAs(UnmanagedType.LPWStr)] string pszStatusText);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int EnableModeless([In, MarshalAs(UnmanagedType.Bool)] bool fEnable);

        /// <summary>
        /// wID marshals as an unsigned 16-bit value even though it is declared as short, so a
        /// negative short such as -1 reaches native code as 65535.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int TranslateAccelerator([In, MarshalAs(UnmanagedType.Struct)] ref MSG lpmsg, [In, MarshalAs(UnmanagedType.U2)] short wID);
    }
}
