using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obvaza
{
	/// <summary>
	/// Auto-calibration view: Form1 feeds it the camera's frames until it is closed.
	/// </summary>
	public class Camera_AutoCalibrate : Form
	{
		public Panel panel1;

		public Camera_AutoCalibrate()
		{
			this.panel1 = new Panel();
			this.panel1.BackgroundImageLayout = ImageLayout.Stretch;
			this.panel1.Name = "panel1";
			base.AutoSize = true;
			base.Controls.Add(this.panel1);
			base.Name = "Camera_AutoCalibrate";
			base.FormClosed += this.Camera_AutoCalibrate_FormClosed;
			this.ApplyLanguage();
		}

		public void ApplyLanguage()
		{
			this.Text = Localizer.SelectLocalized("Auto Calibration", "自动标定", "自動標定", "자동 켈리브레이션");
		}

		public void ShowFrame(Bitmap frame)
		{
			Image previous = this.panel1.BackgroundImage;
			this.panel1.BackgroundImage = frame;
			if (previous != null)
			{
				previous.Dispose();
			}
		}

		/// <summary>
		/// Stops the feed and lets Form1 open the view again.
		/// </summary>
		private void Camera_AutoCalibrate_FormClosed(object sender, FormClosedEventArgs e)
		{
			Form1.CalibrationStopped = true;
			DrawingSettings.AutoCalibrateWindow = null;
			if (DrawingSettings.MainForm != null)
			{
				DrawingSettings.MainForm.AutoCalibrateWindow = null;
			}
		}
	}
}
