using System;
using valdaNia.Core.Logic;

namespace valdaNia.Core.Entities
{
    /// <summary>
    /// One hit of an image search: where it is and how well it matched. (Moved here from 013's
    /// Entities.cs.)
    /// </summary>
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

        /// <summary>
        /// A native match carries its score as the confidence level.
        /// </summary>
        public static explicit operator ImageMatchData(OpencvWrapper.Match match)
        {
            return new ImageMatchData(match.X, match.Y, match.Score);
        }

        public int CompareTo(ImageMatchData other)
        {
            // Orders matches top to bottom and then left to right, with null sorting first.
            return other == null ? 1 : Y != other.Y ? Y - other.Y : X - other.X;
        }
    }
}
