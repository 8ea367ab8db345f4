/*
 * Lets managed code read and set a select element's size, multiple-choice flag, selected index and
 * length, enumerate it, and fetch one entry through item. Members take zero-based vtable slots in
 * declaration order after IUnknown and IDispatch, and _VtblGap placeholders hold the slots not
 * bound here. The layout is size 7–8, multiple 9–10, a gap at 11–15, selectedIndex 16–17, a gap at
 * 18–25, length 26–27, GetEnumerator 28 and item 29. DefaultMemberAttribute names item, which
 * carries DispId 0, so default-member lookups resolve to it. Both item arguments are marshaled as
 * VARIANTs, and the result comes back as an IDispatch object.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLSelectElement Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Reflection.DefaultMemberAttribute("item")]
    [System.Runtime.InteropServices.GuidAttribute("3050F244-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLSelectElement : System.Collections.IEnumerable
    {
        
        [System.Runtime.InteropServices.DispIdAttribute(1002)]
        int size
        {
            [System.Runtime.InteropServices.DispIdAttribute(1002)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1002)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            set;
        }
        
        /// <summary>
        /// VariantBool marshals the flag as a 16-bit VARIANT_BOOL, where true is -1 and false is 0,
        /// not as a 4-byte BOOL. Any other MarshalAs here would misread the value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1003)]
        bool multiple
        {
            [System.Runtime.InteropServices.DispIdAttribute(1003)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1003)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            set;
        }
        
        /// <summary>
        /// Reserves five slots, 11 through 15, so the selectedIndex getter lands at slot 16.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap1_5();
        
        [System.Runtime.InteropServices.DispIdAttribute(1010)]
        int selectedIndex
        {
            [System.Runtime.InteropServices.DispIdAttribute(1010)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1010)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            set;
        }
        
        /// <summary>
        /// Reserves eight slots, 18 through 25. Without this gap, length would move onto slot 18.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap2_8();
        
        /// <summary>
        /// length has both a getter and a setter, in slots 26 and 27.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1500)]
        int length
        {
            [System.Runtime.InteropServices.DispIdAttribute(1500)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1500)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            set;
        }

        /// <summary>
        /// DispId -4 is DISPID_NEWENUM, the id COM assigns to a collection's enumerator. The new
        /// modifier hides IEnumerable.GetEnumerator, so this declaration in slot 28 is the one a
        /// foreach over this interface binds to.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Retrieves the specified item from the collection of elements contained by the object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object item([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Optional(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object name, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.Optional(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object index);
    }
}
