/*
 * Reads a table row's index and its cells. Both members are getters only, so each takes a single
 * vtable slot.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLTableRow Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3050F23C-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLTableRow
    {
        
        /// <summary>
        /// Skips twelve slots after IUnknown and IDispatch, so the rowIndex getter is zero-based
        /// slot 19.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap1_12();

        [System.Runtime.InteropServices.DispIdAttribute(1000)]
        int rowIndex
        {
            [System.Runtime.InteropServices.DispIdAttribute(1000)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Skips one slot, slot 20, so the cells getter lands at slot 21. Since rowIndex is
        /// read-only, no setter slot follows it, and this single gap is the only spacing between
        /// the two getters.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap2_1();

        /// <summary>
        /// cells comes back as an interface pointer typed as IHTMLElementCollection.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1002)]
        mshtml.IHTMLElementCollection cells
        {
            [System.Runtime.InteropServices.DispIdAttribute(1002)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
