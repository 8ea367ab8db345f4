/*
 * Converts between whole numbers and digit strings in a given radix, with 0-9 followed by a-z as
 * the digits.
 */
using System;
using System.Linq;
using System.Text;

namespace valdaNia.Core.Helpers
{
    public static class BaseConverter
    {
        public static long FromBase(string s, long radix)
        {
            // Trimming and lowercasing make letter digits case-insensitive, and empty or blank
            // input returns 0.
            s = s.Trim().ToLowerInvariant();
            var power = 0L;
            if (!string.IsNullOrEmpty(s))
            {
                var charArray = s.ToCharArray();
                // Applies Horner's rule to every digit but the last by adding it and then
                // multiplying by the radix. For "1f" in base 16 this gives 1, then 16, and the
                // last digit adds 15 for 31.
                for (int i1 = 0; i1 < charArray.Length - 1; i1++)
                {
                    var part = "0123456789abcdefghijklmnopqrstuvwxyz".IndexOf(charArray[i1]);
                    power += part;
                    power *= radix;
                }
                power += "0123456789abcdefghijklmnopqrstuvwxyz".IndexOf(charArray.Last());
            }
            return power;
        }

        public static string ToBase(long number, long radix)
        {
            var s = new StringBuilder();
            // Repeated division prepends digits from least significant upward: 31 in base 16
            // yields "f" and leaves 1.
            while (number >= radix)
            {
                var remainder = number % radix;
                s = s.Insert(0, "0123456789abcdefghijklmnopqrstuvwxyz"[(int) remainder]);
                number /= radix;
            }
            // The leading digit is always written, so 0 becomes "0" and the 31 example ends as
            // "1f".
            s = s.Insert(0, "0123456789abcdefghijklmnopqrstuvwxyz"[(int) number]);
            return s.ToString().ToLowerInvariant();
        }
    }
}
