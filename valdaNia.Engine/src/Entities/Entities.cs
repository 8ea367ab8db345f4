/*
 * Holds two plain data types: a string-to-string map whose text form lists its pairs, and a match
 * result that bundles a status, a message and an elapsed duration.
 */
using System;
using System.Collections.Generic;
using valdaNia.Engine.Entities.Enums;

namespace valdaNia.Engine.Entities
{
    public class Attributes : Dictionary<string, string>
    {
        public Attributes()
        {
        }

        /// <summary>
        /// Renders the pairs as "key:value" joined by " &amp;&amp; ", in dictionary enumeration
        /// order. An empty set gives an empty string.
        /// </summary>
        public override string ToString()
        {
            List<string> list = new List<string>();

            foreach (KeyValuePair<string, string> current in this)
            {
                // A null value concatenates as empty, so that pair renders as "key:".
                list.Add(current.Key + ':' + current.Value);
            }

            return string.Join(" && ", list.ToArray());
        }
    }

    public class ImageMatchResult
    {
        public ImageMatchStatus Status;

        public string Message;

        public TimeSpan Duration;

        public ImageMatchResult(string message, ImageMatchStatus status, TimeSpan duration)
        {
            Message = message;
            Status = status;
            Duration = duration;
        }

        /// <summary>
        /// Leaves every field at its default: Message null, Duration zero and Status the enum's
        /// zero value.
        /// </summary>
        public ImageMatchResult()
        {
        }
    }
}
