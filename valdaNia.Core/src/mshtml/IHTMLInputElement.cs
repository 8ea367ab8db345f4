/*
 * Reads or writes an input element's type and checked state. Twenty-seven gap slots separate the
 * two properties.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F5D2-98B5-11CF-BB82-00AA00BDCE0B")]
    public partial interface IHTMLInputElement
    {
        [DispId(2000)]
		string type { [DispId(2000)][return: MarshalAs(UnmanagedType.BStr)]get; [DispId(2000)][param: In, MarshalAs(UnmanagedType.BStr)]set; }


		void _VtblGap1_27();


        /// <summary>
        /// The @ prefix lets the C# keyword checked serve as the COM property name.
        /// </summary>
        [DispId(2009)]
		bool @checked { [DispId(2009)]get; [DispId(2009)][param: In]set; }

    }
}
