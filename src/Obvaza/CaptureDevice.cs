/*
 * Opens a video input device and builds a DirectShow graph. The capture pin feeds a sample grabber
 * that keeps the newest RGB24 frame, and the preview pin is drawn in a window parented to the
 * given control. The constructor picks the device, then builds and runs the graph; if building
 * fails, everything made so far is released and the exception rethrown. FrameWidth, FrameHeight
 * and Stride come from the format the grabber actually connected with, and CopyFrame uses them to
 * size its copy. Dispose stops the graph, detaches the window and releases the COM objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DirectShowLib;

namespace Obvaza
{
	/// <summary>
	/// Live capture from the microscope: the first video input whose name holds "Microscope" (else
	/// the first one) at the requested stream size, previewed in a control, with a sample grabber
	/// that keeps the newest RGB24 frame for stills.
	/// </summary>
	internal class CaptureDevice : IDisposable
	{
		private IFilterGraph2 filterGraph;

		/// <summary>
		/// This is the same object as filterGraph, seen through another interface.
		/// </summary>
		private IMediaControl mediaControl;

		private IBaseFilter captureFilter;

		private ISampleGrabber sampleGrabber;

		private string deviceName;

		public IVideoWindow VideoWindow;

		/// <summary>
		/// Window that owns the device's property page.
		/// </summary>
		public IntPtr OwnerHandle = IntPtr.Zero;

		public CaptureDevice(int iWidth, int iHeight, short iBPP, Control hControl)
		{
			DsDevice[] devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
			if (devices.Length == 0)
			{
				throw new Exception("No video capture devices found!");
			}
			DsDevice device = devices[0];
			foreach (DsDevice candidate in devices)
			{
				// The match is case-sensitive and the first matching device wins; with no match
				// the first enumerated device stays chosen.
				if (candidate.Name.IndexOf("Microscope") >= 0)
				{
					device = candidate;
					break;
				}
			}
			try
			{
				this.SetupGraph(device, iWidth, iHeight, iBPP, hControl);
			}
			catch
			{
				// SetupGraph may fail part way, so the objects it already created are released
				// before the original exception is rethrown.
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Frame width, height and stride (bytes a row, padded to four) of the grabbed frames.
		/// </summary>
		public int FrameWidth { get; private set; }

		public int FrameHeight { get; private set; }

		public int Stride { get; private set; }

		/// <summary>
		/// True once the grabber holds a frame.
		/// </summary>
		public bool HasFrames
		{
			get
			{
				int size = 0;
				// A zero buffer pointer asks only for the size; before the first sample the call
				// fails or reports zero, giving false.
				return this.sampleGrabber != null && this.sampleGrabber.GetCurrentBuffer(ref size, IntPtr.Zero) == 0 && size > 0;
			}
		}

		private void SetupGraph(DsDevice device, int width, int height, short bitsPerPixel, Control control)
		{
			this.deviceName = device.Name;
			this.filterGraph = (IFilterGraph2)new FilterGraph();
			this.mediaControl = (IMediaControl)this.filterGraph;
			ICaptureGraphBuilder2 capGraph = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
			try
			{
				Marshal.ThrowExceptionForHR(capGraph.SetFiltergraph(this.filterGraph));
				Marshal.ThrowExceptionForHR(this.filterGraph.AddSourceFilterForMoniker(device.Mon, null, device.Name, out this.captureFilter));
				this.sampleGrabber = (ISampleGrabber)new SampleGrabber();
				AMMediaType media = new AMMediaType();
				media.majorType = MediaType.Video;
				// The grabber accepts only RGB24 video, the three-bytes-a-pixel layout that Stride
				// and CopyFrame assume.
				media.subType = MediaSubType.RGB24;
				media.formatType = FormatType.VideoInfo;
				Marshal.ThrowExceptionForHR(this.sampleGrabber.SetMediaType(media));
				DsUtils.FreeAMMediaType(media);
				// Without buffering the grabber keeps no sample, so HasFrames would stay false and
				// CopyFrame would fail.
				Marshal.ThrowExceptionForHR(this.sampleGrabber.SetBufferSamples(true));
				Marshal.ThrowExceptionForHR(this.filterGraph.AddFilter((IBaseFilter)this.sampleGrabber, "Grabber"));
				// The requested size and depth are set while the capture pin is still unconnected,
				// before RenderStream joins it to the grabber.
				this.SetStreamSize(capGraph, width, height, bitsPerPixel);
				Marshal.ThrowExceptionForHR(capGraph.RenderStream(PinCategory.Capture, MediaType.Video, this.captureFilter, null, (IBaseFilter)this.sampleGrabber));
				// A null renderer lets the builder choose the default video renderer for the
				// preview; its window is then reached through the graph's IVideoWindow.
				Marshal.ThrowExceptionForHR(capGraph.RenderStream(PinCategory.Preview, MediaType.Video, this.captureFilter, null, null));
				media = new AMMediaType();
				// The connected type is read back because the device may not honour the requested
				// size.
				Marshal.ThrowExceptionForHR(this.sampleGrabber.GetConnectedMediaType(media));
				VideoInfoHeader header = (VideoInfoHeader)Marshal.PtrToStructure(media.formatPtr, typeof(VideoInfoHeader));
				DsUtils.FreeAMMediaType(media);
				this.FrameWidth = header.BmiHeader.Width;
				this.FrameHeight = header.BmiHeader.Height;
				// Rows are padded to a multiple of four bytes: width 640 at 24 bits gives 1920,
				// while width 641 gives 1923 + 3 = 1926, masked down to 1924.
				this.Stride = (this.FrameWidth * (header.BmiHeader.BitCount / 8) + 3) & ~3;
				this.VideoWindow = (IVideoWindow)this.filterGraph;
				Marshal.ThrowExceptionForHR(this.VideoWindow.put_Owner(control.Handle));
				Marshal.ThrowExceptionForHR(this.VideoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipChildren | WindowStyle.ClipSiblings));
				// The window is sized to the control once here; nothing in this class follows
				// later resizes of the control.
				Marshal.ThrowExceptionForHR(this.VideoWindow.SetWindowPosition(0, 0, control.Width, control.Height));
				Marshal.ThrowExceptionForHR(this.VideoWindow.put_Visible(OABool.True));
				Marshal.ThrowExceptionForHR(this.mediaControl.Run());
			}
			finally
			{
				CaptureDevice.Release(capGraph);
			}
		}

		private void SetStreamSize(ICaptureGraphBuilder2 capGraph, int width, int height, short bitsPerPixel)
		{
			object config;
			Marshal.ThrowExceptionForHR(capGraph.FindInterface(PinCategory.Capture, MediaType.Video, this.captureFilter, typeof(IAMStreamConfig).GUID, out config));
			IAMStreamConfig streamConfig = (IAMStreamConfig)config;
			AMMediaType media;
			Marshal.ThrowExceptionForHR(streamConfig.GetFormat(out media));
			try
			{
				VideoInfoHeader header = (VideoInfoHeader)Marshal.PtrToStructure(media.formatPtr, typeof(VideoInfoHeader));
				// The device's current format is patched in place and written back, so every field
				// not set here keeps the device's value.
				header.BmiHeader.Width = width;
				header.BmiHeader.Height = height;
				header.BmiHeader.BitCount = bitsPerPixel;
				Marshal.StructureToPtr(header, media.formatPtr, false);
				Marshal.ThrowExceptionForHR(streamConfig.SetFormat(media));
			}
			finally
			{
				DsUtils.FreeAMMediaType(media);
			}
		}

		/// <summary>
		/// Copies the newest frame into a new CoTaskMem block, which the caller frees. The rows are
		/// bottom-up, as RGB24 capture delivers them.
		/// </summary>
		public IntPtr CopyFrame()
		{
			// A 640 by 480 frame with a stride of 1920 asks for 921600 bytes.
			int size = this.Stride * this.FrameHeight;
			IntPtr buffer = Marshal.AllocCoTaskMem(size);
			int hr = this.sampleGrabber.GetCurrentBuffer(ref size, buffer);
			if (hr != 0)
			{
				// The block is freed before throwing, so a failed copy leaves nothing allocated.
				Marshal.FreeCoTaskMem(buffer);
				Marshal.ThrowExceptionForHR(hr);
			}
			return buffer;
		}

		/// <summary>
		/// Opens the device driver's property pages.
		/// </summary>
		public void ShowPropertyPage()
		{
			ISpecifyPropertyPages pages = this.captureFilter as ISpecifyPropertyPages;
			// A filter without property pages gets no dialog and no error.
			if (pages == null)
			{
				return;
			}
			DsCAUUID cauuid;
			Marshal.ThrowExceptionForHR(pages.GetPages(out cauuid));
			try
			{
				object filter = this.captureFilter;
				Marshal.ThrowExceptionForHR(CaptureDevice.OleCreatePropertyFrame(this.OwnerHandle, 0, 0, this.deviceName, 1, ref filter, cauuid.cElems, cauuid.pElems, 0, 0, IntPtr.Zero));
			}
			finally
			{
				if (cauuid.pElems != IntPtr.Zero)
				{
					// GetPages hands back a CoTaskMem page list, so it is freed here even when the
					// frame fails.
					Marshal.FreeCoTaskMem(cauuid.pElems);
				}
			}
		}

		public void ToggleFullScreen()
		{
			OABool mode;
			Marshal.ThrowExceptionForHR(this.VideoWindow.get_FullScreenMode(out mode));
			Marshal.ThrowExceptionForHR(this.VideoWindow.put_FullScreenMode(mode == OABool.True ? OABool.False : OABool.True));
		}

		public void Dispose()
		{
			try
			{
				// The graph is stopped and the video window detached from the control before the
				// graph objects are released.
				if (this.mediaControl != null)
				{
					this.mediaControl.Stop();
				}
				if (this.VideoWindow != null)
				{
					this.VideoWindow.put_Visible(OABool.False);
					this.VideoWindow.put_Owner(IntPtr.Zero);
				}
			}
			catch (Exception)
			{
				// The graph is released below even when it fails to stop.
			}
			// mediaControl and VideoWindow are the graph itself, so they are cleared but not
			// released a second time.
			CaptureDevice.Release(this.sampleGrabber);
			CaptureDevice.Release(this.captureFilter);
			CaptureDevice.Release(this.filterGraph);
			// Clearing the fields means a second Dispose skips every release.
			this.mediaControl = null;
			this.VideoWindow = null;
			this.sampleGrabber = null;
			this.captureFilter = null;
			this.filterGraph = null;
		}

		/// <summary>
		/// Releases a graph object that is a COM object; any other object is left to the collector.
		/// </summary>
		public static void Release(object graphObject)
		{
			if (graphObject != null && Marshal.IsComObject(graphObject))
			{
				Marshal.ReleaseComObject(graphObject);
			}
		}

		[DllImport("oleaut32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		private static extern int OleCreatePropertyFrame(IntPtr hwndOwner, int x, int y, string lpszCaption, int cObjects, [MarshalAs(UnmanagedType.Interface, ArraySubType = UnmanagedType.IUnknown)] ref object ppUnk, int cPages, IntPtr lpPageClsID, int lcid, int dwReserved, IntPtr lpvReserved);
	}
}
