/*
 * Imports the COM interface a container uses to drive an in-place active object: its window
 * handle, accelerator translation, activation notices, border resizing and modeless state.
 * PreserveSig keeps every result as an int HRESULT, and each bool marshals as a 4-byte Win32 BOOL.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using valdaNia.Core.WinAPI.Structs;
using mshtml;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComVisible(true), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000117-0000-0000-C000-000000000046")]
    public interface IOleInPlaceActiveObject
    {
        /// <summary>
        /// phwnd is passed by reference in and out, so the caller supplies the storage that
        /// receives the window handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetWindow([In, Out] ref nint phwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int TranslateAccelerator([In, MarshalAs(UnmanagedType.Struct)] ref MSG lpmsg);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int OnFrameWindowActivate([In, MarshalAs(UnmanagedType.Bool)] bool fActivate);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int OnDocWindowActivate([In, MarshalAs(UnmanagedType.Bool)] bool fActivate);

        /// <summary>
        /// prcBorder is the mshtml tagRECT; the UI window is passed by reference as an interface
        /// pointer, alongside a flag that says whether it is the frame window.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int ResizeBorder([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT prcBorder, [In, MarshalAs(UnmanagedType.Interface)] ref IOleInPlaceUIWindow pUIWindow, [In, MarshalAs(UnmanagedType.Bool)]
            bool fFrameWindow);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int EnableModeless([In, MarshalAs(UnmanagedType.Bool)] bool fEnable);
    }
}
