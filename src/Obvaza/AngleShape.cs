using System.Drawing;

namespace Obvaza
{
	/// <summary>
	/// Angle at Vertex between the rays to FirstEnd and SecondEnd, in degrees.
	/// </summary>
	internal class AngleShape
	{
		public Pen FrontPen;

		public Pen BackPen;

		public Point FirstEnd = Point.Empty;

		public Point SecondEnd = Point.Empty;

		public Point Vertex = Point.Empty;

		public double Angle;
	}
}
