using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Same fields as ShapeDrawState; the two types cannot be assigned to each other.
	/// </summary>
	internal class ShapeDrawCache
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
