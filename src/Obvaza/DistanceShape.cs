using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Distance in pixels between two clicked points.
	/// </summary>
	internal class DistanceShape
	{
		public Pen pen_0;

		public Pen pen_1;

		public Point point_0 = Point.Empty;

		public Point point_1 = Point.Empty;

		public double double_0;
	}
}
