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
		public Pen pen_0;

		public int int_0;

		public int int_1;

		public int int_2;

		public int int_3;

		public int int_4;

		public int int_5;

		public double double_0;

		public double double_1;

		public EllipseShape(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, int in_x, int in_y, int in_w, int in_h)
		{
			this.pen_0 = in_pen_front;
			this.int_0 = in_x;
			this.int_1 = in_y;
			this.int_2 = in_w;
			this.int_3 = in_h;
			this.int_4 = Math.Max(in_w, in_h);
			this.int_5 = Math.Min(in_w, in_h);
			double a = in_w / 2.0;
			double b = in_h / 2.0;
			// Ramanujan's approximation: a 200 x 100 box gives about 484.42.
			this.double_0 = Math.PI * (3.0 * (a + b) - Math.Sqrt((3.0 * a + b) * (a + 3.0 * b)));
			this.double_1 = Math.PI * a * b;
		}
	}
}
