using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvaza
{
	/// <summary>
	/// Ellipse inscribed in the box x, y, w, h, with its diameters, perimeter and area in pixels.
	/// </summary>
	internal class EllipseShape
	{
		public Pen FrontPen;

		public int X;

		public int Y;

		public int Width;

		public int Height;

		public int LongDiameter;

		public int ShortDiameter;

		public double Perimeter;

		public double Area;

		public EllipseShape(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, int in_x, int in_y, int in_w, int in_h)
		{
			this.FrontPen = in_pen_front;
			this.X = in_x;
			this.Y = in_y;
			this.Width = in_w;
			this.Height = in_h;
			this.LongDiameter = Math.Max(in_w, in_h);
			this.ShortDiameter = Math.Min(in_w, in_h);
			double a = in_w / 2.0;
			double b = in_h / 2.0;
			// Ramanujan's approximation: a 200 x 100 box gives about 484.42.
			this.Perimeter = Math.PI * (3.0 * (a + b) - Math.Sqrt((3.0 * a + b) * (a + 3.0 * b)));
			this.Area = Math.PI * a * b;
		}
	}
}
