/*
 * Exposes only the name of a frame-like element, readable and writable. A two-slot gap comes
 * before it to align it with the native vtable.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F311-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLFrameBase
    {
		void _VtblGap1_2();


		[DispId(-2147418112)]
		string name { [DispId(-2147418112)][return: MarshalAs(UnmanagedType.BStr)]get; [DispId(-2147418112)][param: In, MarshalAs(UnmanagedType.BStr)]set; }

    }
}
