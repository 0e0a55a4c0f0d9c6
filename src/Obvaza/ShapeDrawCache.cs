/*
 * Plain holder for one shape's drawing resources and label layout, with no behavior.
 */
using System.Drawing;

namespace Obvaza
{
	internal class ShapeDrawCache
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
