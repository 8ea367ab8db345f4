/*
 * Gets or sets the src of an iframe element through this interface. It mirrors the frame-element
 * version, which has the same DispId, but is bound under a different GUID.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("30510433-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLIFrameElement3
    {
		void _VtblGap1_1();


		[DispId(-2147413991)]
		string src { [DispId(-2147413991)][return: MarshalAs(UnmanagedType.BStr)]get; [DispId(-2147413991)][param: In, MarshalAs(UnmanagedType.BStr)]set; }
    }
}
