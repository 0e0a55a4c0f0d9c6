using System.Windows.Forms;

namespace Obvaza
{
	/// <summary>
	/// Dialog for choosing a calibration. Only Form1.ShowCalibrateSelect opens it, and nothing calls that.
	/// </summary>
	public class CalibrateSelect : Form
	{
	}
}
