/*
 * Once the window is shown, DirectShow builds a playback graph for FileName and plays it in a
 * child video window covering the client area, and any error appears in a message box. Activating
 * the window records it in ActiveFormHolder. Closing it stops, detaches and releases the graph.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DirectShowLib;

namespace Obvaza
{
	/// <summary>
	/// Plays the video file FileName through a DirectShow graph inside this window.
	/// </summary>
	public class Video : Form
	{
		public string FileName = "";

		private IGraphBuilder graph;

		private IVideoWindow videoWindow;

		public Video()
		{
			base.ClientSize = new System.Drawing.Size(640, 480);
			base.Name = "Video";
			base.Activated += this.Video_Activated;
			base.FormClosed += this.Video_FormClosed;
			base.Shown += this.Video_Shown;
		}

		private void Video_Activated(object sender, EventArgs e)
		{
			ActiveFormHolder.ActiveForm = this;
		}

		private void Video_Shown(object sender, EventArgs e)
		{
			// FileName must be set before the form is shown, because the title and the graph are
			// built only from the value it holds then.
			this.Text = Path.GetFileName(this.FileName);
			try
			{
				this.graph = (IGraphBuilder)new FilterGraph();
				Marshal.ThrowExceptionForHR(this.graph.RenderFile(this.FileName, null));
				this.videoWindow = (IVideoWindow)this.graph;
				Marshal.ThrowExceptionForHR(this.videoWindow.put_Owner(base.Handle));
				Marshal.ThrowExceptionForHR(this.videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipChildren));
				// The video is sized once to the client area, so later resizing of the form does
				// not move it.
				Marshal.ThrowExceptionForHR(this.videoWindow.SetWindowPosition(0, 0, base.ClientSize.Width, base.ClientSize.Height));
				Marshal.ThrowExceptionForHR(((IMediaControl)this.graph).Run());
			}
			catch (Exception ex)
			{
				// A failed build leaves graph set, so closing still releases whatever was made.
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Toggles full screen for the playing video.
		/// </summary>
		public void ToggleFullScreen()
		{
			if (this.videoWindow != null)
			{
				OABool mode;
				this.videoWindow.get_FullScreenMode(out mode);
				this.videoWindow.put_FullScreenMode(mode == OABool.True ? OABool.False : OABool.True);
			}
		}

		private void Video_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (this.graph != null)
			{
				((IMediaControl)this.graph).Stop();
				if (this.videoWindow != null)
				{
					this.videoWindow.put_Visible(OABool.False);
					this.videoWindow.put_Owner(IntPtr.Zero);
				}
				CaptureDevice.Release(this.graph);
				this.graph = null;
			}
		}
	}
}
