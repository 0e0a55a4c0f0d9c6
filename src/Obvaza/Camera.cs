using System;
using System.Drawing;
using System.Windows.Forms;
using DirectShowLib;

namespace Obvaza
{
	/// <summary>
	/// Camera window: panel1 hosts the capture device's live video; a frozen frame is shown in the
	/// picture panel inherited from Picture and measured like a picture, as the document "Camera".
	/// </summary>
	public class Camera : Picture
	{
		public Panel panel1;

		public IVideoWindow VideoWindow;

		private bool recording;

		public Camera() : base("Camera")
		{
			this.panel1 = new Panel();
			this.panel1.BackColor = Color.Black;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			base.Controls.Add(this.panel1);
			base.Shown += this.Camera_Shown;
		}

		private void Camera_Shown(object sender, EventArgs e)
		{
			this.ApplyLanguage();
		}

		/// <summary>
		/// Relabels the window in the current language, marking a recording in progress.
		/// </summary>
		public void ApplyLanguage()
		{
			this.Text = Localizer.SelectLocalized("Camera", "摄像头", "攝像頭", "카메라") + (this.recording ? " - " + Localizer.SelectLocalized("Recording", "录像中", "錄像中", "녹화 중") : "");
		}

		/// <summary>
		/// Shows a frozen frame for measuring in place of the live video.
		/// </summary>
		public void ShowFrozenFrame(Bitmap frame)
		{
			AnnotationCanvas canvas = (AnnotationCanvas)DocumentCache.CanvasesByName["Camera"];
			canvas.SourceBitmap = frame;
			canvas.ThumbnailImage = null;
			this.panel2.Visible = true;
			this.pictureBox1.Visible = true;
			this.panel2.Refresh();
		}

		public void MarkRecordingOn()
		{
			this.recording = true;
			this.ApplyLanguage();
		}

		public void MarkRecordingOff()
		{
			this.recording = false;
			this.ApplyLanguage();
		}
	}
}
