#pragma warning disable CS1591

namespace mshtml
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// _COORD_SYSTEM
    /// </summary>
    public enum _COORD_SYSTEM
    {
        
        /// <summary>
        /// COORD_SYSTEM_GLOBAL = 0
        /// </summary>
        COORD_SYSTEM_GLOBAL = 0,
        
        /// <summary>
        /// COORD_SYSTEM_PARENT = 1
        /// </summary>
        COORD_SYSTEM_PARENT = 1,
        
        /// <summary>
        /// COORD_SYSTEM_CONTAINER = 2
        /// </summary>
        COORD_SYSTEM_CONTAINER = 2,
        
        /// <summary>
        /// COORD_SYSTEM_CONTENT = 3
        /// </summary>
        COORD_SYSTEM_CONTENT = 3,
        
        /// <summary>
        /// COORD_SYSTEM_FRAME = 4
        /// </summary>
        COORD_SYSTEM_FRAME = 4,
        
        /// <summary>
        /// COORD_SYSTEM_CLIENT = 5
        /// </summary>
        COORD_SYSTEM_CLIENT = 5,
        
        /// <summary>
        /// COORD_SYSTEM_Max = 0x7FFFFFFF
        /// </summary>
        COORD_SYSTEM_Max = 2147483647,
    }
}
