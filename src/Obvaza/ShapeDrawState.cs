/*
 * Carries the same fields as ShapeDrawCache: label font, brush, pens, positions, text size,
 * number.
 */
using System.Drawing;

namespace Obvaza
{
	internal class ShapeDrawState
	{
		public Font LabelFont;

		public Brush FillBrush;

		public Point Origin = Point.Empty;

		public Point TextPoint = Point.Empty;

		public int TextWidth;

		public int TextHeight;

		public int Number;

		public Pen OutlinePen;

		public Pen HighlightPen;
	}
}
