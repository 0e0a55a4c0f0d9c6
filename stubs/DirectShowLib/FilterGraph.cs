// Stand-in for DirectShow's filter graph (a Windows host these machines lack). A source filter reads an
// image file (the stand-in camera's image, or the file given to RenderFile); running the graph hands one
// frame of it, at the size set on the source's stream, to whatever the builder connected: the sample
// grabber (as RGB24 capture does: BGR, rows bottom-up), the video window (a picture box placed in the
// owner window) or the ASF writer (which creates its output file). Full screen is a flag.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace DirectShowLib
{
    public class FilterGraph : IFilterGraph2, IMediaControl, IVideoWindow
    {
        private readonly List<KeyValuePair<ImageSource, IBaseFilter>> links = new List<KeyValuePair<ImageSource, IBaseFilter>>();

        private Bitmap frame;

        private PictureBox window;

        private IntPtr owner = IntPtr.Zero;

        private Rectangle bounds;

        private bool visible = true;

        private OABool fullScreen = OABool.False;

        internal void Connect(ImageSource source, IBaseFilter sink)
        {
            this.links.Add(new KeyValuePair<ImageSource, IBaseFilter>(source, sink));
            SampleGrabber grabber = sink as SampleGrabber;
            if (grabber != null)
            {
                grabber.Source = source;
            }
        }

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            // Unlike DirectShow, which adds the filter to the graph, this stub does nothing with
            // it; the grabber joins only when RenderStream connects it.
            return HResult.S_OK;
        }

        public int RenderFile(string lpcwstrFile, string lpcwstrPlayList)
        {
            if (!ImageSource.Readable(lpcwstrFile))
            {
                return HResult.VFW_E_UNSUPPORTED_STREAM;
            }
            this.Connect(new ImageSource(lpcwstrFile), null);
            return HResult.S_OK;
        }

        public int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter)
        {
            ppFilter = ImageSource.Readable(DsDevice.CameraImage) ? new ImageSource(DsDevice.CameraImage) : null;
            return ppFilter == null ? HResult.E_FAIL : HResult.S_OK;
        }

        public int Run()
        {
            try
            {
                foreach (KeyValuePair<ImageSource, IBaseFilter> link in this.links)
                {
                    Bitmap sourceFrame = link.Key.Frame();
                    if (link.Value is SampleGrabber)
                    {
                        ((SampleGrabber)link.Value).Receive(sourceFrame);
                        sourceFrame.Dispose();
                    }
                    else if (link.Value is AsfWriter)
                    {
                        ((AsfWriter)link.Value).Open();
                        sourceFrame.Dispose();
                    }
                    else
                    {
                        this.frame = sourceFrame;
                    }
                }
            }
            catch (Exception)
            {
                return HResult.E_FAIL;
            }
            this.ShowWindow();
            return HResult.S_OK;
        }

        public int Pause()
        {
            // This stub returns S_OK without pausing anything, unlike DirectShow, which pauses the
            // graph.
            return HResult.S_OK;
        }

        public int Stop()
        {
            // Stopping does nothing in this stub, unlike DirectShow, which stops the graph; the
            // frame already delivered stays in the grabber and the window.
            return HResult.S_OK;
        }

        public int put_Owner(IntPtr Owner)
        {
            this.owner = Owner;
            this.ShowWindow();
            return HResult.S_OK;
        }

        /// <summary>The stand-in's video window is always a child of its owner.</summary>
        public int put_WindowStyle(WindowStyle WindowStyle)
        {
            return HResult.S_OK;
        }

        public int put_Visible(OABool Visible)
        {
            this.visible = Visible == OABool.True;
            this.ShowWindow();
            return HResult.S_OK;
        }

        public int SetWindowPosition(int Left, int Top, int Width, int Height)
        {
            this.bounds = new Rectangle(Left, Top, Width, Height);
            this.ShowWindow();
            return HResult.S_OK;
        }

        public int put_FullScreenMode(OABool FullScreenMode)
        {
            this.fullScreen = FullScreenMode;
            return HResult.S_OK;
        }

        public int get_FullScreenMode(out OABool FullScreenMode)
        {
            FullScreenMode = this.fullScreen;
            return HResult.S_OK;
        }

        private void ShowWindow()
        {
            Control parent = this.owner == IntPtr.Zero ? null : Control.FromHandle(this.owner);
            if (this.window != null && this.window.Parent != parent)
            {
                this.window.Dispose();
                this.window = null;
            }
            if (parent == null || this.frame == null)
            {
                return;
            }
            if (this.window == null)
            {
                this.window = new PictureBox();
                this.window.SizeMode = PictureBoxSizeMode.StretchImage;
                parent.Controls.Add(this.window);
            }
            this.window.Bounds = this.bounds;
            this.window.Image = this.frame;
            this.window.Visible = this.visible;
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        private FilterGraph graph;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            this.graph = pfg as FilterGraph;
            return this.graph == null ? HResult.E_NOINTERFACE : HResult.S_OK;
        }

        public int SetOutputFileName(Guid pType, string lpstrFile, out IBaseFilter ppbf, out IFileSinkFilter ppSink)
        {
            AsfWriter writer = new AsfWriter(lpstrFile);
            ppbf = writer;
            ppSink = writer;
            return HResult.S_OK;
        }

        public int FindInterface(DsGuid pCategory, DsGuid pType, IBaseFilter pbf, Guid riid, out object ppint)
        {
            // Unlike DirectShow, which also searches the filter's pins and neighbouring filters,
            // this stub looks only at the filter itself and ignores the pin category and media
            // type.
            ppint = riid == typeof(IAMStreamConfig).GUID ? pbf as IAMStreamConfig : null;
            return ppint == null ? HResult.E_NOINTERFACE : HResult.S_OK;
        }

        public int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            ImageSource source = pSource as ImageSource;
            if (this.graph == null || source == null)
            {
                return HResult.E_FAIL;
            }
            this.graph.Connect(source, pfRenderer);
            return HResult.S_OK;
        }
    }

    /// <summary>A source filter whose every frame is the image in one file.</summary>
    internal class ImageSource : IBaseFilter, IAMStreamConfig, ISpecifyPropertyPages
    {
        private readonly string path;

        public ImageSource(string path)
        {
            this.path = path;
            using (Bitmap image = new Bitmap(path))
            {
                this.Width = image.Width;
                this.Height = image.Height;
            }
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public static bool Readable(string path)
        {
            try
            {
                using (new Bitmap(path))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Bitmap Frame()
        {
            Bitmap frame = new Bitmap(this.Width, this.Height, PixelFormat.Format24bppRgb);
            using (Bitmap image = new Bitmap(this.path))
            using (Graphics graphics = Graphics.FromImage(frame))
            {
                graphics.DrawImage(image, 0, 0, this.Width, this.Height);
            }
            return frame;
        }

        public int GetFormat(out AMMediaType pmt)
        {
            pmt = new AMMediaType();
            pmt.SetVideo(this.Width, this.Height);
            return HResult.S_OK;
        }

        public int SetFormat(AMMediaType pmt)
        {
            if (pmt == null || pmt.formatType != FormatType.VideoInfo || pmt.formatPtr == IntPtr.Zero)
            {
                return HResult.E_FAIL;
            }
            VideoInfoHeader header = (VideoInfoHeader)Marshal.PtrToStructure(pmt.formatPtr, typeof(VideoInfoHeader));
            // Unlike DirectShow, which applies the whole format, this stub takes only width and
            // height from the header and ignores its bit count; a negative height is made
            // positive.
            this.Width = header.BmiHeader.Width;
            this.Height = Math.Abs(header.BmiHeader.Height);
            return HResult.S_OK;
        }

        /// <summary>The stand-in camera has no settings of its own, so it offers no pages.</summary>
        public int GetPages(out DsCAUUID pPages)
        {
            pPages = new DsCAUUID();
            return HResult.S_OK;
        }
    }

    public class SampleGrabber : ISampleGrabber, IBaseFilter
    {
        private bool buffering;

        private byte[] buffer;

        internal ImageSource Source;

        /// <summary>The stand-in grabber always delivers RGB24.</summary>
        public int SetMediaType(AMMediaType pmt)
        {
            return pmt.subType == MediaSubType.RGB24 ? HResult.S_OK : HResult.E_FAIL;
        }

        public int GetConnectedMediaType(AMMediaType pmt)
        {
            if (this.Source == null)
            {
                return HResult.VFW_E_WRONG_STATE;
            }
            pmt.SetVideo(this.Source.Width, this.Source.Height);
            return HResult.S_OK;
        }

        public int SetBufferSamples(bool BufferThem)
        {
            this.buffering = BufferThem;
            return HResult.S_OK;
        }

        public int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer)
        {
            if (this.buffer == null)
            {
                return HResult.VFW_E_WRONG_STATE;
            }
            if (pBuffer != IntPtr.Zero)
            {
                Marshal.Copy(this.buffer, 0, pBuffer, Math.Min(pBufferSize, this.buffer.Length));
            }
            pBufferSize = this.buffer.Length;
            return HResult.S_OK;
        }

        /// <summary>Keeps the frame as RGB24 capture hands it over: BGR pixels, bottom row first.</summary>
        internal void Receive(Bitmap frame)
        {
            if (!this.buffering)
            {
                return;
            }
            int stride = VideoInfo.Stride(frame.Width);
            byte[] pixels = new byte[stride * frame.Height];
            BitmapData data = frame.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            for (int y = 0; y < frame.Height; y++)
            {
                Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), pixels, (frame.Height - 1 - y) * stride, frame.Width * 3);
            }
            frame.UnlockBits(data);
            this.buffer = pixels;
        }
    }

    internal class AsfWriter : IBaseFilter, IFileSinkFilter, IConfigAsfWriter
    {
        private readonly string path;

        public AsfWriter(string path)
        {
            this.path = path;
        }

        public int ConfigureFilterUsingProfileGuid(Guid guidProfile)
        {
            // This stub ignores the profile, unlike DirectShow, which configures the writer from
            // it.
            return HResult.S_OK;
        }

        public void Open()
        {
            File.Create(this.path).Dispose();
        }
    }
}
