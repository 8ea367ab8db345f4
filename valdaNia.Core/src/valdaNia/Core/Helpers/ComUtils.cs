using System;
using System.Runtime.InteropServices;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// COM object helpers.
    /// </summary>
    public static class ComUtils
    {
        /// <summary>
        /// True when both stand for the same COM object. Two wrappers of one object are compared
        /// by their IUnknown, which COM keeps the same for an object; other objects are compared
        /// as references.
        /// </summary>
        public new static bool ReferenceEquals(object a, object b)
        {
            if (a == null || b == null || !Marshal.IsComObject(a) || !Marshal.IsComObject(b))
                return object.ReferenceEquals(a, b);
            IntPtr unknownA = Marshal.GetIUnknownForObject(a);
            IntPtr unknownB = Marshal.GetIUnknownForObject(b);
            try
            {
                return unknownA == unknownB;
            }
            finally
            {
                Marshal.Release(unknownA);
                Marshal.Release(unknownB);
            }
        }
    }
}
