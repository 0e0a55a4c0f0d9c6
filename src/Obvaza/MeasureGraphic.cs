/*
 * Holds the pens, dash style and named points of one measurement graphic, plus eight handle
 * positions and an Angle value. ComputeAngle fills Angle from StartPoint, EndPoint and VertexPoint
 * through AngleCalculator.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvaza
{
	internal class MeasureGraphic
	{
		public Pen FrontPen;

		public Pen BackPen;

		public DashStyle DashStyle;

		public Point StartPoint = Point.Empty;

		public Point AnchorPoint = Point.Empty;

		public Point EndPoint = Point.Empty;

		public Point HandlePoint = Point.Empty;

		public Point VertexPoint = Point.Empty;

		public Point CursorPoint = Point.Empty;

		public Point[] Handles = new Point[8];

		public double Angle;

		public MeasureGraphic(Pen in_pen_front, Pen in_pen_back, DashStyle in_pen_style, Point in_start, Point in_end)
		{
			this.FrontPen = in_pen_front;
			this.BackPen = in_pen_back;
			this.DashStyle = in_pen_style;
			this.StartPoint = in_start;
			this.EndPoint = in_end;
		}

		public void ComputeAngle()
		{
			// Point.Empty is (0,0), so a point set at the origin counts as unset and leaves Angle
			// unchanged.
			if (this.StartPoint != Point.Empty && this.EndPoint != Point.Empty && this.VertexPoint != Point.Empty)
			{
				// The swap makes StartPoint the leftmost of the two points, and the change stays
				// in the fields.
				if (this.StartPoint.X > this.EndPoint.X)
				{
					Point point = this.StartPoint;
					this.StartPoint = this.EndPoint;
					this.EndPoint = point;
				}
				this.Angle = AngleCalculator.DistanceToLine(this.StartPoint, this.EndPoint, this.VertexPoint);
			}
		}
	}
}
