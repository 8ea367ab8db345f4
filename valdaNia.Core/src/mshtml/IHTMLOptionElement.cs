/*
 * Exposes an option element's selected state, value, index and text, all readable and writable. A
 * two-slot gap sits between value and index.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F211-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLOptionElement
    {
        [DispId(1001)]
		bool selected { [DispId(1001)]get; [DispId(1001)][param: In]set; }


        [DispId(1002)]
		string value { [DispId(1002)][return: MarshalAs(UnmanagedType.BStr)]get; [DispId(1002)][param: In, MarshalAs(UnmanagedType.BStr)]set; }


		void _VtblGap1_2();


        /// <summary>
        /// index, with DispId 1005, comes before text, with DispId 1004. Members follow vtable
        /// order rather than DispId order, so the order of these two must not be changed to match
        /// their DispIds.
        /// </summary>
        [DispId(1005)]
		int index { [DispId(1005)]get; [DispId(1005)][param: In]set; }


        [DispId(1004)]
		string text { [DispId(1004)][return: MarshalAs(UnmanagedType.BStr)]get; [DispId(1004)][param: In, MarshalAs(UnmanagedType.BStr)]set; }

    }
}
