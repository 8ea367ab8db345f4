/*
 * Exposes the alt and src text of an image element, both readable and writable. An eighteen-slot
 * gap keeps both properties on their native vtable positions.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F240-98B5-11CF-BB82-00AA00BDCE0B")]
    public partial interface IHTMLImgElement
    {
		/// <summary>
		/// alt must stay before src because the two properties occupy consecutive slots after this
		/// gap.
		/// </summary>
		void _VtblGap1_18();


		[DispId(1002)]
		string alt { [DispId(1002)][return: MarshalAs(UnmanagedType.BStr)]get; [DispId(1002)][param: In, MarshalAs(UnmanagedType.BStr)]set; }


		[DispId(1003)]
		string src { [DispId(1003)][return: MarshalAs(UnmanagedType.BStr)]get; [DispId(1003)][param: In, MarshalAs(UnmanagedType.BStr)]set; }

    }
}
