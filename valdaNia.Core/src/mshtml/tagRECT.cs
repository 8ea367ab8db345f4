#pragma warning disable CS1591

namespace mshtml
{
    
    
    /// <summary>
    /// tagRECT Structure
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    public struct tagRECT
    {
        
        /// <summary>
        /// left Field
        /// </summary>
        public int left;
        
        /// <summary>
        /// top Field
        /// </summary>
        public int top;
        
        /// <summary>
        /// right Field
        /// </summary>
        public int right;
        
        /// <summary>
        /// bottom Field
        /// </summary>
        public int bottom;
    }
}
