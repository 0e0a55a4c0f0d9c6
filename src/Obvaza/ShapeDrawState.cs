using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Bundle of font, brush, pens and geometry used to draw a shape; holds only references and
	/// does not dispose them.
	/// </summary>
	internal class ShapeDrawState
	{
		public Font LabelFont;

		public Brush FillBrush;

		public Point Origin = Point.Empty;

		public Point Offset = Point.Empty;

		public int Thickness;

		public int Opacity;

		public int Radius;

		public Pen OutlinePen;

		public Pen HighlightPen;
	}
}
