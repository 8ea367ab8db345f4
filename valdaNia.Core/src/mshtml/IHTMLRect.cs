/*
 * Gives managed code read and write access to the four edge coordinates of a COM rectangle object,
 * each as a 32-bit integer. The interface has ComImport and no InterfaceType attribute, so the
 * runtime treats it as dual. Early-bound calls use vtable slots in declaration order, after the
 * seven IUnknown and IDispatch slots. Late-bound calls use the DispId on each member. Each getter
 * and each setter takes its own slot, so the eight accessors fill zero-based slots 7 through 14.
 */
#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// IHTMLRect Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3050F4A3-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLRect
    {
        
        /// <summary>
        /// left's getter is slot 7 and its setter is slot 8. Reordering or inserting members shifts
        /// every later slot, and calls then reach the wrong native method.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1001)]
        int left
        {
            // I4 marshaling passes the value as a plain 32-bit signed integer, with no conversion.
            [System.Runtime.InteropServices.DispIdAttribute(1001)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // Because the setter parameter is marked In, the value is copied only toward the
            // native side.
            [System.Runtime.InteropServices.DispIdAttribute(1001)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            set;
        }
        
        /// <summary>
        /// top uses slots 9 and 10. DispId 1002 must match the native dispatch id, or late-bound
        /// access reaches a different property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1002)]
        int top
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
        /// right uses slots 11 and 12.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1003)]
        int right
        {
            [System.Runtime.InteropServices.DispIdAttribute(1003)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1003)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            set;
        }
        
        /// <summary>
        /// bottom uses slots 13 and 14, the last in this layout.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1004)]
        int bottom
        {
            [System.Runtime.InteropServices.DispIdAttribute(1004)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1004)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            set;
        }
    }
}
