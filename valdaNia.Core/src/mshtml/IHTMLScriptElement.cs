/*
 * Gives managed code read and write access to a script element's text as a COM string through the
 * dual interface's vtable.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLScriptElement Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3050F28B-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLScriptElement
    {
        
        /// <summary>
        /// The runtime treats a SpecialName method named _VtblGap as reserved slots that cannot be
        /// called, here six of them. The text getter therefore lands at slot 13 (7 plus 6) and the
        /// setter at slot 14.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap1_6();
        
        [System.Runtime.InteropServices.DispIdAttribute(1006)]
        string text
        {
            // BStr marshaling converts between a managed string and a COM BSTR in each direction.
            [System.Runtime.InteropServices.DispIdAttribute(1006)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1006)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
}
