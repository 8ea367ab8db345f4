/*
 * Compares two byte arrays element by element. It returns true for the same instance, or for
 * arrays of equal length and contents, and throws ArgumentNullException if either array is null.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class ByteArrayHelper
{
    internal static bool ArraysEqual(byte[] first, byte[] second)
    {
        if ((((null == first) || (null == second))))
            throw new ArgumentNullException();
        if ((first == second))
            return true;
        if ((first.Length != second.Length))
            return false;
        for (int i = 0; (i < first.Length); i++)
            if ((first[i] != second[i]))
                return false;
        return true;
    }
}
