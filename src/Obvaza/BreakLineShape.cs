using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvaza
{
	/// <summary>
	/// Open polyline through its points. Unlike PolygonPerimeter, the last point is not joined back
	/// to the first.
	/// </summary>
	internal class BreakLineShape
	{
		public Pen FrontPen;

		public ArrayList Points;

		public int Length;

		public BreakLineShape(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, ArrayList in_Points)
		{
			this.FrontPen = in_pen_front;
			this.Points = in_Points;
			double length = 0.0;
			for (int index = 1; index < in_Points.Count; index++)
			{
				Point p1 = (Point)in_Points[index - 1];
				Point p2 = (Point)in_Points[index];
				length += Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
			}
			// Truncated once, after summing, as PolygonPerimeter does.
			this.Length = (int)length;
		}
	}
}
