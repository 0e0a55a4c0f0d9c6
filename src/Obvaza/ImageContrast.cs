using System.Drawing;
using System.Windows.Forms;

namespace Obvaza
{
	/// <summary>
	/// Contrast window; Form1 puts the newest camera frame in sourceCapture while its feed is on.
	/// </summary>
	public class ImageContrast : Form
	{
		public static Bitmap sourceCapture;
	}
}
