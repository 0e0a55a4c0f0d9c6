using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Angle at point_2 between the rays to point_0 and point_1, in degrees.
	/// </summary>
	internal class AngleShape
	{
		public Pen pen_0;

		public Pen pen_1;

		public Point point_0 = Point.Empty;

		public Point point_1 = Point.Empty;

		public Point point_2 = Point.Empty;

		public double double_0;
	}
}
