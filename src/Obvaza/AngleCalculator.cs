using System;
using System.Drawing;

namespace Obvaza
{
    internal class AngleCalculator
    {
        public static void ResetLineState()
        {
        }

        public static void ClearLineState()
        {
        }

        /// <summary>
        /// Signed distance from point to the line through two points, with the sign kept in
        /// LineSide. For example, line (0,0)-(2,2) and point (0,2) give 2/√2 ≈ 1.414 and side 1.
        /// A vertical line has an infinite slope and gives the horizontal distance, with side 1
        /// for a point on its left.
        /// </summary>
        public static double DistanceToLine(Point lineStart, Point lineEnd, Point point)
        {
            if (lineEnd.X == lineStart.X)
            {
                AngleCalculator.LineSlope = double.PositiveInfinity;
                AngleCalculator.LineSide = point.X < lineStart.X ? 1 : -1;
                return Math.Abs(point.X - lineStart.X);
            }
            AngleCalculator.LineSlope = (double)(lineEnd.Y - lineStart.Y) / (double)(lineEnd.X - lineStart.X);
            double num = AngleCalculator.LineSlope;
            double num2 = -num;
            double d = 1.0;
            double num3 = num * (double)lineStart.X - (double)lineStart.Y;
            double num4 = (num2 * (double)point.X + d * (double)point.Y + num3) / Math.Sqrt(num2 * num2 + d * d);
            AngleCalculator.LineSide = 1;
            if (num4 < 0.0)
            {
                AngleCalculator.LineSide = -1;
            }
            return Math.Abs(num4);
        }

        public static double LineSlope = 0.0;

        public static int LineSide = 1;
    }
}
