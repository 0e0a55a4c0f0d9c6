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

		public IVideoWindow ivideoWindow_0;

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
			this.method_0();
		}

		/// <summary>
		/// Relabels the window in the current language, marking a recording in progress.
		/// </summary>
		public void method_0()
		{
			this.Text = Localizer.SelectLocalized("Camera", "摄像头", "攝像頭", "카메라") + (this.recording ? " - " + Localizer.SelectLocalized("Recording", "录像中", "錄像中", "녹화 중") : "");
		}

		/// <summary>
		/// Shows a frozen frame for measuring in place of the live video.
		/// </summary>
		public void method_2(Bitmap frame)
		{
			AnnotationCanvas canvas = (AnnotationCanvas)DocumentCache.CanvasesByName["Camera"];
			canvas.SourceBitmap = frame;
			canvas.ThumbnailImage = null;
			this.panel2.Visible = true;
			this.pictureBox1.Visible = true;
			this.panel2.Refresh();
		}

		public void method_3()
		{
			this.recording = true;
			this.method_0();
		}

		public void method_4()
		{
			this.recording = false;
			this.method_0();
		}
	}
}
