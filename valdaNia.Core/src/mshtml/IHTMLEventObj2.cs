/*
 * A second event-object interface that can write as well as read srcElement and type. This lets
 * code fill an event object before firing it, for example through FireEvent's optional argument.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F48B-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLEventObj2
    {
		void _VtblGap1_17();


		/// <summary>
		/// Each setter is declared before its getter, so the put slot comes first in the vtable.
		/// Swapping the two would make every call reach the wrong slot.
		/// </summary>
		[DispId(1001)]
        IHTMLElement srcElement {
            [DispId(1001)] [param: In, MarshalAs(UnmanagedType.Interface)] set; [DispId(1001)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		void _VtblGap2_12();


		[DispId(1013)]
        string type {
            [DispId(1013)] [param: In, MarshalAs(UnmanagedType.BStr)] set; [DispId(1013)] [return: MarshalAs(UnmanagedType.BStr)] get; }

    }
}
