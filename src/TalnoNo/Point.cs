using System;

namespace TalnoNo
{
    /// <summary>
    /// A tile position (or any pair of ints). A class, so a missing position is null.
    /// </summary>
    [Serializable]
    public class Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// A new point, offset by another (neither operand changes).
        /// </summary>
        public static Point operator +(Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y);
        }
    }
}
