using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvaza
{
	/// <summary>
	/// Rectangle x, y, w, h with its perimeter and area in pixels.
	/// </summary>
	internal class RectangleShape
	{
		public Pen FrontPen;

		public int X;

		public int Y;

		public int Width;

		public int Height;

		public int Perimeter;

		public int Area;

		public RectangleShape(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, int in_x, int in_y, int in_w, int in_h)
		{
			this.FrontPen = in_pen_front;
			this.X = in_x;
			this.Y = in_y;
			this.Width = in_w;
			this.Height = in_h;
			this.Perimeter = 2 * (in_w + in_h);
			this.Area = in_w * in_h;
		}
	}
}
