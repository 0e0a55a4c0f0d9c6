/*
 * Holds the pens, dash style and endpoints of a connector drawn as two parallel lines, and at
 * construction works out its length and, for segments over 10 pixels, the endpoints of both offset
 * lines.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Obvaza
{
	internal class DoubleLineConnector
	{
		// pens
		public Pen FrontPen;

		public Pen BackPen;

		public Point Start;

		public Point End;

		public int Length;

		public DashStyle DashStyle;

		public Point[] OffsetPoints;

		public DoubleLineConnector(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, Point in_start, Point in_end)
		{
			OffsetPoints = new Point[8];
			FrontPen = in_pen_front;
			BackPen=in_pen_back;
			DashStyle = in_pen_style;
			Start = in_start;
			End = in_end;
			// Euclidean distance truncated to int, e.g. (0,0) to (3,4) gives 5.
			Length = (int) Math.Sqrt(((in_start.X - in_end.X)*(in_start.X - in_end.X) + (in_start.Y - in_end.Y)*(in_start.Y - in_end.Y)));
			// Shorter segments skip the offsets, which also keeps Length from being zero in the
			// divisions below; OffsetPoints then keeps default points.
			if (Length > 10)
			{
				CalculateOffsetPoints();
			}
		}

		private void CalculateOffsetPoints()
		{
			// Perpendicular offset of about 8 pixels: dx 30, dy 40, Length 50 give offsetY 4, offsetX 6.
			int offsetY = Math.Abs(this.Start.X - this.End.X) * 8 / this.Length;
			int offsetX = Math.Abs(this.Start.Y - this.End.Y) * 8 / this.Length;
			// Same-sign deltas, or a zero delta, mean the line runs down-right or up-left, so the
			// perpendicular steps +x,-y; otherwise +x,+y.
			if ((this.Start.X - this.End.X) * (this.Start.Y - this.End.Y) >= 0)
			{
				// Slots 0 and 2 form one parallel line, slots 1 and 3 the other.
				this.OffsetPoints[0] = new Point(this.Start.X + offsetX, this.Start.Y - offsetY);
				this.OffsetPoints[1] = new Point(this.Start.X - offsetX, this.Start.Y + offsetY);
				this.OffsetPoints[2] = new Point(this.End.X + offsetX, this.End.Y - offsetY);
				this.OffsetPoints[3] = new Point(this.End.X - offsetX, this.End.Y + offsetY);
			}
			else
			{
				this.OffsetPoints[0] = new Point(this.Start.X + offsetX, this.Start.Y + offsetY);
				this.OffsetPoints[1] = new Point(this.Start.X - offsetX, this.Start.Y - offsetY);
				this.OffsetPoints[2] = new Point(this.End.X + offsetX, this.End.Y + offsetY);
				this.OffsetPoints[3] = new Point(this.End.X - offsetX, this.End.Y - offsetY);
			}
		}
	}
}
