using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Distance in pixels between two clicked points.
	/// </summary>
	internal class DistanceShape
	{
		public Pen FrontPen;

		public Pen BackPen;

		public Point StartPoint = Point.Empty;

		public Point EndPoint = Point.Empty;

		public double Distance;
	}
}
