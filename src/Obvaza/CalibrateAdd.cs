namespace Obvaza
{
	/// <summary>
	/// The calibration: double_0 units of string_2 measure double_1 pixels, so a length of n pixels
	/// reads n * double_0 / double_1. It starts at one unit per pixel.
	/// </summary>
	internal class CalibrateAdd
	{
		public static double double_0 = 1.0;

		public static double double_1 = 1.0;

		public static string string_2 = "pix";
	}
}
