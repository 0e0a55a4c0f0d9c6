/*
 * Groups drawing values: two points, text size, a number, a brush, a font and two pens. The points
 * start as Point.Empty and the rest keep their defaults, zero or null.
 */
using System.Drawing;
namespace Obvaza
{
	internal class PaintSettings
	{
		public System.Drawing.Point OriginPoint = Point.Empty;
		
		public System.Drawing.Point TextPoint = Point.Empty;
		
		public int TextWidth;
		
		public int TextHeight;
		
		public int Number;
		
		public System.Drawing.Brush FillBrush;
		
		public System.Drawing.Font TextFont;
		
		public System.Drawing.Pen BorderPen;
		
		public System.Drawing.Pen DividerPen;
	}
}
