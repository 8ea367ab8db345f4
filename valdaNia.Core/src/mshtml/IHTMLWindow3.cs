/*
 * Reads a window's screen position as two read-only 32-bit integers.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLWindow3 Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3050F4AE-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLWindow3
    {
        
        /// <summary>
        /// There is no gap, so the screenLeft getter is the first slot after IUnknown and
        /// IDispatch, zero-based slot 7. The screenTop getter follows at slot 8, since each
        /// read-only property uses a single slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1170)]
        int screenLeft
        {
            [System.Runtime.InteropServices.DispIdAttribute(1170)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(1171)]
        int screenTop
        {
            [System.Runtime.InteropServices.DispIdAttribute(1171)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
