#pragma warning disable CS1591

namespace mshtml
{
    
    
    /// <summary>
    /// tagPOINT Structure
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    public struct tagPOINT
    {
        
        /// <summary>
        /// x Field
        /// </summary>
        public int x;
        
        /// <summary>
        /// y Field
        /// </summary>
        public int y;
    }
}
