using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace valdaNia.Core.Helpers.ComInterop
{
    /// <summary>
    /// HRESULT values the program compares against.
    /// </summary>
    public enum HRESULT : int
    {
        S_OK = 0,
        S_FALSE = 1,
        E_NOTIMPL = unchecked((int)0x80004001),
        E_ABORT = unchecked((int)0x80004004),
        E_FAIL = unchecked((int)0x80004005),
        E_ACCESSDENIED = unchecked((int)0x80070005)
    }

    /// <summary>
    /// Lets an element draw itself into a device context (element and page screenshots).
    /// </summary>
    [ComImport, Guid("3050F669-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IHTMLElementRender
    {
        [PreserveSig] int DrawToDC(IntPtr hDC);
        [PreserveSig] int SetDocumentPrinter([MarshalAs(UnmanagedType.BStr)] string bstrPrinterName, IntPtr hDC);
    }

    /// <summary>
    /// The OLE client site a container hands to an embedded object (OleClientSiteHandler is the
    /// browser control's site, answering its ambient-property queries).
    /// </summary>
    [ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleClientSite
    {
        [PreserveSig] int SaveObject();
        [PreserveSig] int GetMoniker(uint dwAssign, uint dwWhichMoniker, out IMoniker ppmk);
        [PreserveSig] int GetContainer(out IOleContainer ppContainer);
        [PreserveSig] int ShowObject();
        [PreserveSig] int OnShowWindow(bool fShow);
        [PreserveSig] int RequestNewObjectLayout();
    }

    /// <summary>
    /// A container of embedded objects; a document lists its frames through EnumObjects.
    /// </summary>
    [ComImport, Guid("0000011B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleContainer
    {
        [PreserveSig] int ParseDisplayName([MarshalAs(UnmanagedType.Interface)] object pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, out int pchEaten, out IMoniker ppmkOut);
        [PreserveSig] int EnumObjects(tagOLECONTF grfFlags, out IEnumUnknown ppenum);
        [PreserveSig] int LockContainer(bool fLock);
    }

    [ComImport, Guid("00000100-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumUnknown
    {
        /// <summary>Returns 0 while it yields an object and 1 at the end.</summary>
        [PreserveSig] int Next(uint celt, [MarshalAs(UnmanagedType.IUnknown)] out object rgelt, out uint pceltFetched);
        [PreserveSig] int Skip(uint celt);
        [PreserveSig] int Reset();
        [PreserveSig] int Clone(out IEnumUnknown ppenum);
    }

    /// <summary>
    /// The embedded object's side of OLE embedding. Only SetClientSite is called; the methods
    /// before and after it keep their places in the table.
    /// </summary>
    [ComImport, Guid("00000112-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleObject
    {
        [PreserveSig] int SetClientSite(IOleClientSite pClientSite);
        [PreserveSig] int GetClientSite(out IOleClientSite ppClientSite);
    }

    /// <summary>
    /// Lets a container tell a control that an ambient property changed.
    /// </summary>
    [ComImport, Guid("B196B288-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleControl
    {
        [PreserveSig] int GetControlInfo(IntPtr pCI);
        [PreserveSig] int OnMnemonic(IntPtr pMsg);
        [PreserveSig] int OnAmbientPropertyChange(int dispID);
        [PreserveSig] int FreezeEvents(bool bFreeze);
    }
}
