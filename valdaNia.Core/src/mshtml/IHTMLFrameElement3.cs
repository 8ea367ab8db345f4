/*
 * Reads or writes the src of a frame element through this interface. One gap slot precedes it so
 * that it matches the native layout.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3051042D-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLFrameElement3
    {
		void _VtblGap1_1();


		[DispId(-2147413991)]
		string src { [DispId(-2147413991)][return: MarshalAs(UnmanagedType.BStr)]get; [DispId(-2147413991)][param: In, MarshalAs(UnmanagedType.BStr)]set; }
    }
}
