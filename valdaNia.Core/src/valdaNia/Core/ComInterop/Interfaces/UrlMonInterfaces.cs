using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using valdaNia.Core.ComInterop.Enums;

namespace valdaNia.Core.ComInterop.Interfaces
{
    /// <summary>
    /// URL moniker's progress callback; Downloader implements it for each download. The methods
    /// hand their HRESULT back as the return value.
    /// </summary>
    [ComImport, Guid("79EAC9C1-BAF9-11CE-8C82-00AA004BA90B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBindStatusCallback
    {
        [PreserveSig] IntPtr OnStartBinding(uint dwReserved, IBinding pib);
        [PreserveSig] IntPtr GetPriority(out int pnPriority);
        [PreserveSig] IntPtr OnLowResource(uint reserved);
        [PreserveSig] IntPtr OnProgress(uint ulProgress, uint ulProgressMax, BindStatus ulStatusCode, [MarshalAs(UnmanagedType.LPWStr)] string szStatusText);
        [PreserveSig] IntPtr OnStopBinding(IntPtr hresult, [MarshalAs(UnmanagedType.LPWStr)] string szError);
        [PreserveSig] IntPtr GetBindInfo(out BINDF grfBINDF, ref IntPtr pbindinfo);
        [PreserveSig] IntPtr OnDataAvailable(BSCF grfBSCF, uint dwSize, ref FORMATETC pformatetc, ref STGMEDIUM pstgmed);
        [PreserveSig] IntPtr OnObjectAvailable(ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] object punk);
    }

    /// <summary>
    /// The running bind operation handed to OnStartBinding; Abort stops a download.
    /// </summary>
    [ComImport, Guid("79EAC9C0-BAF9-11CE-8C82-00AA004BA90B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBinding
    {
        void Abort();
        void Suspend();
        void Resume();
        void SetPriority(int nPriority);
        void GetPriority(out int pnPriority);
        void GetBindResult(out Guid pclsidProtocol, out uint pdwResult, [MarshalAs(UnmanagedType.LPWStr)] out string pszResult, IntPtr dwReserved);
    }

    /// <summary>
    /// Lets a download callback add request headers and read the response headers.
    /// </summary>
    [ComImport, Guid("79EAC9D2-BAF9-11CE-8C82-00AA004BA90B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IHttpNegotiate
    {
        [PreserveSig] int BeginningTransaction([MarshalAs(UnmanagedType.LPWStr)] string szURL, [MarshalAs(UnmanagedType.LPWStr)] string szHeaders, uint dwReserved, [MarshalAs(UnmanagedType.LPWStr)] out string pszAdditionalHeaders);
        [PreserveSig] int OnResponse(uint dwResponseCode, [MarshalAs(UnmanagedType.LPWStr)] string szResponseHeaders, [MarshalAs(UnmanagedType.LPWStr)] string szRequestHeaders, [MarshalAs(UnmanagedType.LPWStr)] out string pszAdditionalRequestHeaders);
    }

    /// <summary>
    /// The browser's download manager service: the browser hands each download to Download
    /// instead of showing its own dialog (DownloadManager implements it).
    /// </summary>
    [ComImport, Guid("988934A4-064B-11D3-BB80-00104B35E7F9"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDownloadManager
    {
        [PreserveSig]
        int Download(IMoniker pmk, IBindCtx pbc, uint dwBindVerb, int grfBINDF, IntPtr pBindInfo,
            [MarshalAs(UnmanagedType.LPWStr)] string pszHeaders, [MarshalAs(UnmanagedType.LPWStr)] string pszRedir, uint uiCP);
    }
}
