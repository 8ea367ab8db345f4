using System.Collections.Generic;

namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// The modifier keys held during a recorded event (MODIFIERS=shift|ctrl|alt|meta).
    /// </summary>
    public class EventModifierKeys
    {
        public EventModifierKeys(bool shift, bool ctrl, bool alt, bool meta)
        {
            Shift = shift;
            Ctrl = ctrl;
            Alt = alt;
            Meta = meta;
        }

        public bool Shift { get; }

        public bool Ctrl { get; }

        public bool Alt { get; }

        public bool Meta { get; }

        public bool IsNone()
        {
            return !(Shift || Ctrl || Alt || Meta);
        }

        /// <summary>
        /// The MODIFIERS= value: the pressed keys joined by '|', in the form EVENTS parses back.
        /// </summary>
        public override string ToString()
        {
            var keys = new List<string>();
            if (Shift) keys.Add("shift");
            if (Ctrl) keys.Add("ctrl");
            if (Alt) keys.Add("alt");
            if (Meta) keys.Add("meta");
            return string.Join("|", keys);
        }
    }
}
