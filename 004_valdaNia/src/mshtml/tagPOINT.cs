#pragma warning disable CS1591

namespace mshtml
{
    
    
    /// <summary>
    /// tagPOINT Structure
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("3050F1C5-98B5-11CF-BB82-00AA00BDCE0B", "mshtml.tagPOINT")]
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
