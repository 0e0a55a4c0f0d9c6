using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvaza
{
	/// <summary>
	/// Rectangle x, y, w, h with its perimeter and area in pixels.
	/// </summary>
	internal class RectangleShape
	{
		public Pen pen_0;

		public int int_0;

		public int int_1;

		public int int_2;

		public int int_3;

		public int int_4;

		public int int_5;

		public RectangleShape(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, int in_x, int in_y, int in_w, int in_h)
		{
			this.pen_0 = in_pen_front;
			this.int_0 = in_x;
			this.int_1 = in_y;
			this.int_2 = in_w;
			this.int_3 = in_h;
			this.int_4 = 2 * (in_w + in_h);
			this.int_5 = in_w * in_h;
		}
	}
}
