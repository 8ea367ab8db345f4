internal sealed class FnvHash
{
    /// <summary>
    /// Computes the 32-bit FNV-1a hash of a string; returns 0 for null.
    /// </summary>
    internal static uint ComputeHash(string text)
    {
        // Null gives 0, while an empty string gives the offset basis 2166136261. The multiply
        // wraps modulo 2^32.
        uint result = 0u;
        if (text != null)
        {
            result = 2166136261u;
            for (int i = 0; i < text.Length; i++)
            {
                // Each UTF-16 code unit is hashed as one value, not as separate bytes.
                result = ((uint)text[i] ^ result) * 16777619u;
            }
        }
        return result;
    }
}
