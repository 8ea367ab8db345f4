/*
 * Binds only the outline property of a COM style object, as a read-write string.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLStyle6 Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("30510480-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLStyle6
    {
        
        /// <summary>
        /// Eight reserved slots, 7 through 14, put the outline getter at slot 15 and its setter at
        /// slot 16. The gap count must match the native layout exactly.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap1_8();
        
        /// <summary>
        /// The value marshals as a BSTR in both directions, and late-bound callers reach the
        /// property through this DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147412890)]
        string outline
        {
            [System.Runtime.InteropServices.DispIdAttribute(-2147412890)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147412890)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
}
