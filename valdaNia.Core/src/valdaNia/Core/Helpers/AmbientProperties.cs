/*
 * Stores a group of boolean options as bit flags in one integer, next to a user-agent string that
 * is trimmed on every set. Each flag property reads and writes its own mask through GetValue and
 * SetValue. The copy constructor copies both fields directly.
 */
using System;

namespace valdaNia.Core.Helpers
{
    public class AmbientProperties
    {
        /// <summary>
        /// Holds the packed flag bits. AmbientValue exposes this raw integer.
        /// </summary>
        private int _ambientValue;
        private string _userAgent;

        public AmbientProperties(string userAgent = "")
        {
            _ambientValue = 0;
            // Sets the 0x70 bits, so a new instance starts with AmbientValue 112 rather than 0.
            ImagesEnabled = true;
            UserAgent = userAgent;
        }

        /// <summary>
        /// Copies the fields directly, so the user agent, already trimmed or null, is not
        /// normalized again.
        /// </summary>
        public AmbientProperties(AmbientProperties other)
        {
            _ambientValue = other.AmbientValue;
            _userAgent = other._userAgent;
        }

        public int AmbientValue => _ambientValue;

        public string UserAgent
        {
            get => _userAgent;
            set
            {
                // Null, empty or whitespace-only input is stored as null, while "  abc " is stored
                // as "abc".
                var userAgent = value?.Trim() ?? string.Empty;
                _userAgent = userAgent.Length > 0 ? userAgent : null;
            }
        }

        public bool ImagesEnabled
        {
            get => GetValue(0x70);
            set => SetValue(value, 0x70);
        }

        public bool JavaScriptDisabled
        {
            get => GetValue(0x180);
            set => SetValue(value, 0x180);
        }

        public bool FramesDisabled
        {
            get => GetValue(0x1000);
            set => SetValue(value, 0x1000);
        }

        public bool ResynchronizeEnabled
        {
            get => GetValue(0x2000);
            set => SetValue(value, 0x2000);
        }

        public bool CacheDisabled
        {
            get => GetValue(0x4000);
            set => SetValue(value, 0x4000);
        }

        public bool SilentEnabled
        {
            get => GetValue(0x40000000);
            set => SetValue(value, 0x40000000);
        }

        public bool OfflineEnabled
        {
            // This mask is the sign bit, so setting this flag makes AmbientValue negative.
            get => GetValue(-2147483648);
            set => SetValue(value, -2147483648);
        }

        /// <summary>
        /// Returns true only when every bit of the mask is set, so with the multi-bit mask 0x70 a
        /// value holding only 0x10 reads false.
        /// </summary>
        private bool GetValue(int mask) => (AmbientValue & mask) == mask;

        /// <summary>
        /// Setting true ORs in all the mask bits and setting false clears them, leaving the other
        /// flags unchanged.
        /// </summary>
        private void SetValue(bool value, int mask)
        {
            if (value) _ambientValue |= mask;
            else _ambientValue &= ~mask;
        }
    }
}
