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
                list.Add(current.Key + ':' + current.Value);
            }

            return string.Join(" && ", list.ToArray());
        }
    }

    public class ImageMatchData : IComparable<ImageMatchData>
    {
        public int X;

        public int Y;

        public int ConfidenceLevel;

        public ImageMatchData(int x, int y, int confidenceLevel)
        {
            X = x;
            Y = y;
            ConfidenceLevel = confidenceLevel;
        }

        public ImageMatchData()
        {
            X = 0;
            Y = 0;
            ConfidenceLevel = 0;
        }

        public int CompareTo(ImageMatchData other)
        {
            // Orders matches top to bottom and then left to right, with null sorting first. For
            // example, (5,2) comes before (1,3). The subtraction assumes coordinates far from int
            // overflow.
            return other == null ? 1 : Y != other.Y ? Y - other.Y : X - other.X;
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

        public ImageMatchResult()
        {
        }
    }
}
