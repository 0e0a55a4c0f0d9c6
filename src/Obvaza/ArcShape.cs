using System;
using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Arc through three clicked points: it runs from point_0 through point_2 to point_1 around the
	/// centre point_3. double_0 is its sweep in degrees and double_1 its radius in pixels.
	/// </summary>
	internal class ArcShape
	{
		public Pen pen_0;

		public Pen pen_1;

		public Point point_0 = Point.Empty;

		public Point point_1 = Point.Empty;

		public Point point_2 = Point.Empty;

		public Point point_3 = Point.Empty;

		public double double_0;

		public double double_1;

		/// <summary>
		/// Centre of the circle through three points, rounded to whole pixels. Points on one line
		/// have no such circle and give int.MinValue for both coordinates.
		/// </summary>
		public static Point smethod_0(Point point_0, Point point_1, Point point_2)
		{
			double d = 2.0 * (point_0.X * (double)(point_1.Y - point_2.Y) + point_1.X * (double)(point_2.Y - point_0.Y) + point_2.X * (double)(point_0.Y - point_1.Y));
			if (d == 0.0)
			{
				return new Point(int.MinValue, int.MinValue);
			}
			double s0 = (double)point_0.X * point_0.X + (double)point_0.Y * point_0.Y;
			double s1 = (double)point_1.X * point_1.X + (double)point_1.Y * point_1.Y;
			double s2 = (double)point_2.X * point_2.X + (double)point_2.Y * point_2.Y;
			double x = (s0 * (point_1.Y - point_2.Y) + s1 * (point_2.Y - point_0.Y) + s2 * (point_0.Y - point_1.Y)) / d;
			double y = (s0 * (point_2.X - point_1.X) + s1 * (point_0.X - point_2.X) + s2 * (point_1.X - point_0.X)) / d;
			return new Point((int)Math.Round(x), (int)Math.Round(y));
		}
	}
}
