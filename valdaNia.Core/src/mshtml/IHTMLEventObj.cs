/*
 * Reads the current MSHTML event: its source element, modifier keys, key code, mouse button, event
 * type and client coordinates. A six-slot gap sits between the modifier keys and keyCode so that
 * the later members reach their native slots.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLEventObj
    {
        [DispId(1001)]
        IHTMLElement srcElement { [DispId(1001)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }


        [DispId(1002)]
		bool altKey { [DispId(1002)]get; }


        [DispId(1003)]
		bool ctrlKey { [DispId(1003)]get; }


        [DispId(1004)]
		bool shiftKey { [DispId(1004)]get; }


		/// <summary>
		/// Skips six vtable slots. keyCode is the only writable member of this interface, so a
		/// handler can change the reported key.
		/// </summary>
		void _VtblGap1_6();


        [DispId(1011)]
		int keyCode { [DispId(1011)]get; [DispId(1011)][param: In]set; }


        [DispId(1012)]
		int button { [DispId(1012)]get; }


        [DispId(1013)]
		string type { [DispId(1013)][return: MarshalAs(UnmanagedType.BStr)]get; }


		void _VtblGap2_4();


        [DispId(1020)]
		int clientX { [DispId(1020)]get; }


        [DispId(1021)]
		int clientY { [DispId(1021)]get; }


    }
}
