/*
 * Exposes only getAttributeNode from this element interface. The leading gap skips three vtable
 * slots so that this call reaches the correct native method.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F80F-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElement4
    {
        void _VtblGap1_3();


        [DispId(-2147417003)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLDOMAttribute getAttributeNode([MarshalAs(UnmanagedType.BStr), In] string bstrName);
    }
}
