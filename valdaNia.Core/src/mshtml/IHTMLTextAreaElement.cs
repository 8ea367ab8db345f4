/*
 * Reads and writes a text area's value as a COM string through the dual interface's vtable.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLTextAreaElement Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3050F2AA-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLTextAreaElement
    {
        
        /// <summary>
        /// One reserved slot, slot 7, puts the value getter at zero-based slot 8 and its setter at
        /// slot 9.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap1_1();
        
        /// <summary>
        /// BStr marshaling converts managed strings to BSTRs and back. The setter's In parameter is
        /// copied only toward the native side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147413011)]
        string value
        {
            [System.Runtime.InteropServices.DispIdAttribute(-2147413011)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147413011)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
}
