/*
 * Gets the window object inside a frame element. Callers use it to reach the frame's own document.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F6DB-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLFrameBase2
    {
        [DispId(-2147415103)]
        IHTMLWindow2 contentWindow { [DispId(-2147415103)][return: MarshalAs(UnmanagedType.Interface)]get; }
    }
}
