/*
 * Groups four nested enums for event commands: event kinds, mouse buttons, localizers and argument
 * types. Only MouseButton sets explicit values; the other three count up from 0.
 */
namespace valdaNia.Core.Entities.Enums
{
    public class EventCommandEnums
    {
        public enum EventType
        {
            Click,
            DblClick,
            MouseDown,
            MouseUp,
            MouseMove,
            KeyDown,
            KeyUp,
            KeyPress,
            MouseOut
        }

        public enum MouseButton
        {
            Left = 0,
            Middle = 1,
            Right = 2
        }

        public enum Localizer
        {
            None,
            XPath,
            Selector
        }

        public enum TypeArgument
        {
            Button,
            Key,
            Char,
            Point
        }

    }
}
