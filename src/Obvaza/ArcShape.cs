using System;
using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Arc through three clicked points: it runs from StartPoint through MiddlePoint to EndPoint
	/// around Center. Sweep is in degrees and Radius in pixels.
	/// </summary>
	internal class ArcShape
	{
		public Pen FrontPen;

		public Pen BackPen;

		public Point StartPoint = Point.Empty;

		public Point EndPoint = Point.Empty;

		public Point MiddlePoint = Point.Empty;

		public Point Center = Point.Empty;

		public double Sweep;

		public double Radius;

		/// <summary>
		/// Centre of the circle through three points, rounded to whole pixels. Points on one line
		/// have no such circle and give int.MinValue for both coordinates.
		/// </summary>
		public static Point CircleCenter(Point first, Point second, Point third)
		{
			double d = 2.0 * (first.X * (double)(second.Y - third.Y) + second.X * (double)(third.Y - first.Y) + third.X * (double)(first.Y - second.Y));
			if (d == 0.0)
			{
				return new Point(int.MinValue, int.MinValue);
			}
			double s0 = (double)first.X * first.X + (double)first.Y * first.Y;
			double s1 = (double)second.X * second.X + (double)second.Y * second.Y;
			double s2 = (double)third.X * third.X + (double)third.Y * third.Y;
			double x = (s0 * (second.Y - third.Y) + s1 * (third.Y - first.Y) + s2 * (first.Y - second.Y)) / d;
			double y = (s0 * (third.X - second.X) + s1 * (first.X - third.X) + s2 * (second.X - first.X)) / d;
			return new Point((int)Math.Round(x), (int)Math.Round(y));
		}
	}
}
