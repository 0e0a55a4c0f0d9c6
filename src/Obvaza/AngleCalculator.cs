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
            double slope = AngleCalculator.LineSlope;
            double a = -slope;
            double b = 1.0;
            double c = slope * lineStart.X - lineStart.Y;
            double signedDistance = (a * point.X + b * point.Y + c) / Math.Sqrt(a * a + b * b);
            AngleCalculator.LineSide = 1;
            if (signedDistance < 0.0)
            {
                AngleCalculator.LineSide = -1;
            }
            return Math.Abs(signedDistance);
        }

        public static double LineSlope = 0.0;

        public static int LineSide = 1;
    }
}
