/*
 * Gives managed code a window's item lookup, its document, scrolling to a position, and its
 * external object. It extends IHTMLFramesCollection2, but the runtime does not place inherited
 * members in a derived COM interface's vtable. item is therefore redeclared with new so that it
 * takes zero-based slot 7 here. The gaps then put the document getter at slot 52, scrollTo at slot
 * 71 and the external getter at slot 76. item takes its index by reference as a VARIANT and
 * returns a VARIANT, and its DispId 0 matches DefaultMemberAttribute.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLWindow2 Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Reflection.DefaultMemberAttribute("item")]
    [System.Runtime.InteropServices.GuidAttribute("332C4427-26CB-11D0-B483-00C04FD90119")]
    public partial interface IHTMLWindow2 : mshtml.IHTMLFramesCollection2
    {
        
        /// <summary>
        /// Retrieves the window object at the specified index from the collection of all window
        /// objects currently loaded into the browser.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        new object item([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarIndex);
        
        /// <summary>
        /// Reserves 44 slots, 8 through 51, between item and the document getter.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap1_44();

        /// <summary>
        /// Returns the window's document as an IHTMLDocument2 interface pointer. The property is
        /// read-only, so it takes a single slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1151)]
        mshtml.IHTMLDocument2 document
        {
            [System.Runtime.InteropServices.DispIdAttribute(1151)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Reserves 18 slots, 53 through 70, which puts scrollTo at slot 71.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap2_18();
        
        /// <summary>
        /// Scrolls the window to the specified position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1168)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void scrollTo([System.Runtime.InteropServices.In()] int x, [System.Runtime.InteropServices.In()] int y);
        
        /// <summary>
        /// Reserves four slots, 72 through 75.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap3_4();

        /// <summary>
        /// external is marshaled as IDispatch and returned as a plain object. Callers reach its
        /// members through late binding or a cast.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1169)]
        object external
        {
            [System.Runtime.InteropServices.DispIdAttribute(1169)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
