/*
 * Binds five string properties of a COM style object for reading and writing: border, borderColor,
 * borderWidth, borderStyle and cssText. Every value crosses as a BSTR. Long runs of the native
 * vtable are skipped with _VtblGap placeholders, so each property's position depends on the exact
 * count in every gap before it. The interface is declared partial, so members in any other part of
 * it enter the same layout.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLStyle Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3050F25E-98B5-11CF-BB82-00AA00BDCE0B")]
    public partial interface IHTMLStyle
    {
        
        /// <summary>
        /// Skips 76 slots after the seven IUnknown and IDispatch slots. border's getter then sits
        /// at zero-based slot 83 and its setter at slot 84.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap1_76();
        
        [System.Runtime.InteropServices.DispIdAttribute(-2147413063)]
        string border
        {
            [System.Runtime.InteropServices.DispIdAttribute(-2147413063)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147413063)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Reserves slots 85 through 92, so borderColor takes slots 93 and 94.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap2_8();
        
        [System.Runtime.InteropServices.DispIdAttribute(-2147413058)]
        string borderColor
        {
            [System.Runtime.InteropServices.DispIdAttribute(-2147413058)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147413058)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Reserves slots 95 through 102, so borderWidth takes slots 103 and 104.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap3_8();
        
        [System.Runtime.InteropServices.DispIdAttribute(-2147413053)]
        string borderWidth
        {
            [System.Runtime.InteropServices.DispIdAttribute(-2147413053)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147413053)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Reserves slots 105 through 112, so borderStyle takes slots 113 and 114.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap4_8();
        
        [System.Runtime.InteropServices.DispIdAttribute(-2147413048)]
        string borderStyle
        {
            [System.Runtime.InteropServices.DispIdAttribute(-2147413048)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147413048)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// The largest gap, 43 slots covering 115 through 157, puts the cssText getter at slot 158
        /// and its setter at slot 159. If this count were off by one, cssText would call an
        /// unrelated native member.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        void _VtblGap5_43();
        
        /// <summary>
        /// Late-bound callers use this DispId as it stands, while early-bound calls depend only on
        /// the vtable position worked out above.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147413013)]
        string cssText
        {
            [System.Runtime.InteropServices.DispIdAttribute(-2147413013)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147413013)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
}
