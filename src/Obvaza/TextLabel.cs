using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Text drawn at a point with its own font and brush.
	/// </summary>
	internal class TextLabel
	{
		public Point Location = Point.Empty;

		public string Text;

		public Font Font;

		public Brush Brush;
	}
}
