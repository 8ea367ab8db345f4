/*
 * Holds a user agent string and a set of boolean switches packed as bits into one integer. Each
 * switch property reads or writes its mask through Get and Set, so all switches share
 * AmbientValue.
 */
namespace valdaNia.Engine.Helpers
{
    public class AmbientProperties
    {
        private string userAgent;
        private int ambientValue;

        public AmbientProperties(string userAgent = "")
        {
            // Setting ImagesEnabled afterwards leaves a new instance with AmbientValue 0x70. The
            // default empty user agent is stored as null.
            this.AmbientValue = 0;
            this.ImagesEnabled = true;
            this.UserAgent = userAgent;
        }

        /// <summary>
        /// Copies the stored value and user agent field directly, so every switch is copied with
        /// AmbientValue.
        /// </summary>
        public AmbientProperties(AmbientProperties other)
        {
            this.AmbientValue = other.AmbientValue;
            this.userAgent = other.userAgent;
        }

        public int AmbientValue
        {
            get { return ambientValue; }
            private set { this.ambientValue = value; }
        }

        public string UserAgent
        {
            get
            {
                return userAgent;
            }
            set
            {
                // Null or whitespace-only input is stored as null; other input is trimmed, so "
                // abc " becomes "abc".
                var str = value == null ? string.Empty : value.Trim();

                this.userAgent = str.Length > 0 ? str : null;
            }
        }

        public bool ImagesEnabled
        {
            // Mask 0x70 spans three bits; Set writes all three, and Get needs all three set.
            get { return Get(0x70); }
            set { Set(value, 0x70); }
        }

        public bool JavaScriptDisabled
        {
            get { return Get(0x180); }
            set { Set(value, 0x180); }
        }

        public bool FramesDisabled
        {
            get { return Get(0x1000); }
            set { Set(value, 0x1000); }
        }

        public bool ResynchronizeEnabled
        {
            get { return Get(0x2000); }
            set { Set(value, 0x2000); }
        } 

        public bool CacheDisabled
        {
            get { return Get(0x4000); }
            set { Set(value, 0x4000); }
        }

        public bool SilentEnabled
        {
            get { return Get(0x40000000); }
            set { Set(value, 0x40000000); }
        }

        public bool OfflineEnabled
        {
            // int.MinValue is the sign bit, 0x80000000.
            get { return Get(int.MinValue); }
            set { Set(value, int.MinValue); }
        }

        private bool Get(int mask)
        {
            var value = AmbientValue;
            // True only when every bit of the mask is set, so value 0x30 with mask 0x70 gives
            // false.
            var flag = (value & mask) == mask;
            return flag;
        }

        private void Set(bool state, int flags)
        {
            if (state)
            {
                AmbientValue = AmbientValue | flags;
                return;
            }

            // Clears only the bits in flags and keeps all others.
            AmbientValue = AmbientValue & ~flags;
        }
    }
}
