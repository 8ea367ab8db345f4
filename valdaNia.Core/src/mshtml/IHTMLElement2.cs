/*
 * Declares a COM interop view of an MSHTML element interface that exposes only some of its
 * members: the bounding rectangle, focus, client and scroll sizes, scroll offsets, event
 * attachment, adjacent insertion and lookup of descendants by tag. The placeholder methods fill
 * the skipped vtable slots so that each declared member lands in its native slot. The order of
 * declarations must therefore match the native interface exactly.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3050F434-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElement2
    {
        /// <summary>
        /// Reserves 37 vtable slots ahead of getBoundingClientRect. Changing this count, or any
        /// later gap, shifts every following call onto the wrong native method.
        /// </summary>
        void _VtblGap1_37();


        [DispId(-2147417067)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLRect getBoundingClientRect();

        void _VtblGap2_5();


        [DispId(-2147416112)]
        void focus();

        void _VtblGap3_11();


        [DispId(-2147416093)]
        int clientHeight
        {
            [DispId(-2147416093)]
            get;
        }


        [DispId(-2147416092)]
        int clientWidth
        {
            [DispId(-2147416092)]
            get;
        }


        void _VtblGap4_2();


        /// <summary>
        /// The handler is marshalled as IDispatch, so it must be an object COM can call through
        /// IDispatch. detachEvent takes the same event name and handler pair.
        /// </summary>
        [DispId(-2147417605)]
        bool attachEvent([MarshalAs(UnmanagedType.BStr), In] string @event, [MarshalAs(UnmanagedType.IDispatch), In] object pdisp);

        [DispId(-2147417604)]
        void detachEvent([MarshalAs(UnmanagedType.BStr), In] string @event, [MarshalAs(UnmanagedType.IDispatch), In] object pdisp);

        void _VtblGap5_12();


        [DispId(-2147417055)]
        int scrollHeight
        {
            [DispId(-2147417055)]
            get;
        }


        [DispId(-2147417054)]
        int scrollWidth
        {
            [DispId(-2147417054)]
            get;
        }


        /// <summary>
        /// scrollTop and scrollLeft are the only members of this interface with setters. Writing
        /// them changes the element's scroll position in pixels.
        /// </summary>
        [DispId(-2147417053)]
        int scrollTop
        {
            [DispId(-2147417053)]
            get;
            [DispId(-2147417053)]
            [param: In]
            set;
        }


        [DispId(-2147417052)]
        int scrollLeft
        {
            [DispId(-2147417052)]
            get;
            [DispId(-2147417052)]
            [param: In]
            set;
        }


        void _VtblGap6_4();


        [DispId(-2147417043)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLElement insertAdjacentElement([MarshalAs(UnmanagedType.BStr), In] string @where, [MarshalAs(UnmanagedType.Interface), In] IHTMLElement insertedElement);

        void _VtblGap7_13();


        [DispId(-2147417027)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLElementCollection getElementsByTagName([MarshalAs(UnmanagedType.BStr), In] string v);
    }
}
