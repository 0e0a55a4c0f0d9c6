namespace Obvaza
{
	/// <summary>
	/// The calibration: RealLength units of Unit measure PixelLength pixels, so a length of n pixels
	/// reads n * RealLength / PixelLength. It starts at one unit per pixel.
	/// </summary>
	internal class CalibrateAdd
	{
		public static double RealLength = 1.0;

		public static double PixelLength = 1.0;

		public static string Unit = "pix";
	}
}
