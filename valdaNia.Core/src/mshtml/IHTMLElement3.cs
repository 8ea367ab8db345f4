/*
 * Binds a few members of a later MSHTML element interface: making the element active, reading
 * whether its content is editable, and firing a named event. Gap placeholders keep these members
 * on their native vtable slots.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F673-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElement3
    {
        void _VtblGap1_11();


        [DispId(-2147417011)]
        void setActive();

        void _VtblGap2_2();


        [DispId(-2147417010)]
        bool isContentEditable
        {
            [DispId(-2147417010)]
            get;
        }


        void _VtblGap3_9();


        /// <summary>
        /// The optional pvarEventObject is passed by reference as a VARIANT. It lets the caller
        /// supply a prepared event object for the fired event.
        /// </summary>
        [DispId(-2147417006)]
        bool FireEvent([MarshalAs(UnmanagedType.BStr), In] string bstrEventName, [Optional, MarshalAs(UnmanagedType.Struct), In] ref object pvarEventObject);

    }
}
