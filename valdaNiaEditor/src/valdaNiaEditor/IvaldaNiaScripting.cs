/*
 * Declares the dual COM interface through which a scripting engine is driven. Most methods take an
 * int timeout with a default value and return an int status, while text results return as BSTR
 * strings.
 */
using System;
using System.Runtime.InteropServices;

namespace valdaNiaEditor
{
    /// <summary>
    /// This GUID is the interface's COM identity. Because the interface is dual, its vtable follows
    /// declaration order, so renaming the GUID or reordering members breaks binding with the COM
    /// side.
    /// </summary>
    [Guid("A2DC9A28-D1C3-410E-991D-85C7299FF2DE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    interface IvaldaNiaScripting
    {
        /// <summary>
        /// The object parameters marked Struct are marshalled as VARIANTs, and callers that omit
        /// them pass an empty string. The bool is sent as a 4-byte Win32 BOOL.
        /// </summary>
        int iimInit([In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] object commandLine,
            [In, MarshalAs(UnmanagedType.Bool), Optional, DefaultParameterValue(true)] bool openNewBrowser,
            [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] object user,
            [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] object password,
            [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] object domain,
            [In] int timeout = 30);

        int iimDisplay([In, MarshalAs(UnmanagedType.BStr)] string inText,
            [In] int timeout = 10);

        int iimPlay([In, MarshalAs(UnmanagedType.BStr)] string inText,
            [In] int timeout = 600);

        int iimExit([In] int timeout = 10);

        int iimSet([In, MarshalAs(UnmanagedType.BStr)] string @var,
            [In, MarshalAs(UnmanagedType.BStr)] string value);

        [return: MarshalAs(UnmanagedType.BStr)]
        string iimGetLastError();

        /// <summary>
        /// The index carries Optional without a default, so a C# caller that omits it passes 0.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string iimGetLastExtract([In, Optional] int index);

        /// <summary>
        /// C# long is 64 bits, so the COM signature must return a 64-bit integer.
        /// </summary>
        long iimGetInterfaceVersion();

        /// <summary>
        /// These defaults lack Optional, so C# callers must still pass mode and timeout.
        /// </summary>
        int iimTakeBrowserScreenshot(
            [In, MarshalAs(UnmanagedType.BStr)]
            string path,
            [In, DefaultParameterValue(0)]
            int mode,
            [In, DefaultParameterValue(10)]
            int timeout);

        /// <summary>
        /// The outputs are declared as out object, so values written by the engine reach the
        /// caller.
        /// </summary>
        int iimGetLastPerformance(
            [In]
            int index,
            [Out, MarshalAs(UnmanagedType.Struct)]
            out object name,
            [Out, MarshalAs(UnmanagedType.Struct)]
            out object value);

        [return: MarshalAs(UnmanagedType.BStr)]
        string iimGetPerformance();

        int iimOpen(
            [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")]
            object commandLine,
            [In, MarshalAs(UnmanagedType.Bool)]
            bool openNewBrowser = true,
            [In]
            int timeout = 30);

        int iimPlayCode(
            [In, MarshalAs(UnmanagedType.BStr)]
            string code,
            [In]
            int timeout = 600);

        [return: MarshalAs(UnmanagedType.BStr)]
        string iimGetErrorText();

        /// <summary>
        /// An omitted index is passed as 0.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string iimGetExtract([In, Optional] int index);

        int iimGetStopwatch(
            [In] int index,
            [Out, MarshalAs(UnmanagedType.Struct)]
            out object label,
            [Out, MarshalAs(UnmanagedType.Struct)]
            out object timer);

        int iimClose([In] int timeout = 10);

        /// <summary>
        /// The process id comes back as an unsigned 64-bit value.
        /// </summary>
        ulong iimGetBrowserPid();
    }
}
