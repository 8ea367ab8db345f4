/*
 * Exposes only getAttribute from this element interface. The value comes back as a VARIANT, so
 * callers receive an object whose runtime type depends on the attribute.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3051045D-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElement5
    {
        void _VtblGap1_32();


        [DispId(-2147416894)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object getAttribute([MarshalAs(UnmanagedType.BStr), In] string strAttributeName);
    }
}
