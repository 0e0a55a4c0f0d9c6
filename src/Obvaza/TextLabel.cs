using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Text drawn at a point with its own font and brush.
	/// </summary>
	internal class TextLabel
	{
		public Point point_0 = Point.Empty;

		public string string_0;

		public Font font_0;

		public Brush brush_0;
	}
}
