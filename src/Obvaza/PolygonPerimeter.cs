/*
 * Stores drawing settings and polygon vertices, and once at construction sums every edge length,
 * including the closing edge, into an integer perimeter.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace Obvaza
{
	internal class PolygonPerimeter 
	{
		// pens
		public Pen FrontPen;

		public Pen BackPen;

		public int Perimeter;

		public DashStyle DashStyle;

		/// <summary>
		/// Each element must be a boxed Point, or the casts below throw.
		/// </summary>
		public ArrayList Points;

		public PolygonPerimeter(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, ArrayList in_Points)
		{
			FrontPen = in_pen_front;
			BackPen=in_pen_back;
			DashStyle = in_pen_style;
			Points = in_Points;
			CalculatePerimeter();
		}
		private void CalculatePerimeter()
		{
			double sum=0;
			for (int index = 0; index < this.Points.Count; index++)
			{
				Point p1 = (Point)this.Points[index];
				Point p2 = Point.Empty;
				// The last vertex pairs with the first; an empty list leaves the sum at 0.
				if (index !=  this.Points.Count - 1)
				{
					p2 = (Point) this.Points[index + 1];
				}
				else
				{
					p2 = (Point) this.Points[0];
				}
				//INCREMENT SUM
				sum += Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
			}
			this.Perimeter = (int)sum;
		}
	}
}
