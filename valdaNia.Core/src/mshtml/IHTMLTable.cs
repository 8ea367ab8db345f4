/*
 * Exposes a table's rows to managed code as a read-only element collection.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLTable Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3050F21E-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLTable
    {
        
        /// <summary>
        /// Skips 25 slots, so the rows getter sits at zero-based slot 32 (7 plus 25).
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap1_25();
        
        /// <summary>
        /// Only a getter is declared, so rows cannot be assigned. The result is marshaled as a COM
        /// interface pointer typed as IHTMLElementCollection.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1016)]
        mshtml.IHTMLElementCollection rows
        {
            [System.Runtime.InteropServices.DispIdAttribute(1016)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
}
