/*
 * Builds a DirectShow graph that records a video input device to a .wmv file, then runs and pauses
 * it. The constructor picks a device, preferring the first whose name contains "Microscope", and
 * SetupGraph wires the device filter to an ASF writer in a new file. Start and Pause switch the
 * graph only when isRunning differs, and Dispose stops the graph and releases it. Only the graph
 * object outlives SetupGraph; every helper COM object is released there.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DirectShowLib;

namespace Obvaza
{
    internal class VideoRecorder : IDisposable
    {
        /// <summary>
        /// Guards Start and Pause so Run or Pause is sent only on a real state change.
        /// </summary>
        private bool isRunning = false;

        /// <summary>
        /// The one COM object kept past SetupGraph; mediaControl is the same graph seen through
        /// IMediaControl.
        /// </summary>
        private IFilterGraph2 filterGraph = null;

        private IMediaControl mediaControl = null;

        private string outputPath = "CapVideo";

        /// <summary>
        /// Set by every read of TimestampName.
        /// </summary>
        private string lastTimestamp = "";

        public VideoRecorder(int iDeviceNum, int iWidth, int iHeight, short iBPP, string szOutputPath, Control hControl)
        {
            outputPath = szOutputPath;

            DsDevice[] devicesOfCat = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);

            // The index check comes before the "Microscope" override: asking for index 2 with two
            // devices gives 3 > 2 and throws, even if one is a microscope, and an empty list
            // always throws.
            if (iDeviceNum + 1 > devicesOfCat.Length)
            {
                throw new Exception("No video capture devices found at that index!");
            }

            int index = 0;

            foreach (DsDevice device in devicesOfCat)
            {
                // The name match is case-sensitive and overrides the requested index.
                if (device.Name.IndexOf("Microscope") >= 0)
                {
                    iDeviceNum = index;
                    break;
                }
                ++index;
            }

            try
            {
                this.SetupGraph(devicesOfCat[iDeviceNum], iWidth, iHeight, iBPP, hControl);

                isRunning = false;
            }
            catch
            {
                // Releases whatever part of the graph was built before the failure, then rethrows.
                this.Dispose();

                throw;
            }
        }

        public void Dispose()
        {
            // After an explicit Dispose the finalizer will not run CloseInterfaces again.
            GC.SuppressFinalize(this);

            this.CloseInterfaces();
        }

        ~VideoRecorder()
        {
            this.Dispose();
        }

        public void Start()
        {
            if (!isRunning)
            {
                Marshal.ThrowExceptionForHR(mediaControl.Run());

                isRunning = true;
            }
        }

        public void Pause()
        {
            if (isRunning)
            {
                // Pause leaves isRunning false, so a later Start sends Run again.
                Marshal.ThrowExceptionForHR((filterGraph as IMediaControl).Pause());

                isRunning = false;
            }
        }

        private void SetupGraph(DsDevice device, int width, int height, short bitsPerPixel, Control control)
        {
            IBaseFilter baseFilter = null;
            IBaseFilter asfWriter = null;
            ICaptureGraphBuilder2 capGraph = null;

            filterGraph = new FilterGraph() as IFilterGraph2;

            try
            {
                capGraph = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;

                Marshal.ThrowExceptionForHR(capGraph.SetFiltergraph(filterGraph as IGraphBuilder));

                Marshal.ThrowExceptionForHR(this.filterGraph.AddSourceFilterForMoniker(device.Mon, null, device.Name, out baseFilter));

                if (!Directory.Exists(outputPath))
                {
                    Directory.CreateDirectory(outputPath);
                }

                string path;
                string day = string.Format("{0:MMdd}", DateTime.Now);
                int counter = 1;
                // Candidates run MMdd_1.wmv, then MMdd-2.wmv, MMdd-3.wmv and so on, until a name
                // is free.
                for (path = outputPath + @"\" + day + "_" + 1 + ".wmv"; File.Exists(path); path = outputPath + @"\" + day + "-" + counter + ".wmv")
                {
                    // After 999999 taken names the loop stops; the still-existing path then falls
                    // back to a timestamp name.
                    if (counter > 999999)
                    {
                        break;
                    }
                    counter++;
                }
                if (File.Exists(path))
                {
                    // Timestamp format is yyyyMMddHHmmssffff, down to ten-thousandths of a second.
                    path = outputPath + @"\" + this.TimestampName + ".wmv";
                }

                asfWriter = this.ConfigureAsfWriter(capGraph, path);

                // The capture graph builder connects the device filter's output to the writer,
                // adding any filters needed between them.
                Marshal.ThrowExceptionForHR(capGraph.RenderStream(null, null, baseFilter, null, asfWriter));

                this.AttachToControl(control);

                // Set only after every step has succeeded; on failure it stays null and
                // CloseInterfaces skips Stop.
                this.mediaControl = this.filterGraph as IMediaControl;
            }
            finally
            {
                // Local references are released whether setup succeeded or not; the graph holds
                // its own references to the filters added to it.
                if (baseFilter != null)
                {
                    Marshal.ReleaseComObject(baseFilter);

                    baseFilter = null;
                }

                if (asfWriter != null)
                {
                    Marshal.ReleaseComObject(asfWriter);

                    asfWriter = null;
                }

                if (capGraph != null)
                {
                    Marshal.ReleaseComObject(capGraph);

                    capGraph = null;
                }
            }
        }

        private void AttachToControl(Control control)
        {
        }

        private IBaseFilter ConfigureAsfWriter(ICaptureGraphBuilder2 captureGraphBuilder, string fileName)
        {
            IFileSinkFilter sink = null;
            IBaseFilter ppf = null;

            // Creates the ASF writer for the file, adds it to the graph and returns its file-sink
            // interface beside it.
            Marshal.ThrowExceptionForHR(captureGraphBuilder.SetOutputFileName(MediaSubType.Asf, fileName, out ppf, out sink));
            try
            {
                IConfigAsfWriter writer = ppf as IConfigAsfWriter;
                // This fixed GUID is passed as the writer's profile GUID.
                Guid guid = new Guid(0x6e2a6955, 0x81df, 0x4943, 0xba, 0x50, 0x68, 0xa9, 0x86, 0xa7, 0x08, 0xf6);

                Marshal.ThrowExceptionForHR(writer.ConfigureFilterUsingProfileGuid(guid));
            }
            catch
            {
                // The caller never receives a writer that failed here, so it is released now.
                Marshal.ReleaseComObject(ppf);

                throw;
            }
            finally
            {
                // Only the writer filter is returned; the sink interface is released in every
                // case.
                Marshal.ReleaseComObject(sink);
            }
            return ppf;
        }

        private void CloseInterfaces()
        {
            // A failing Stop is ignored so the graph is still released below.
            try
            {
                if (this.mediaControl != null)
                {
                    this.mediaControl.Stop();

                    this.isRunning = false;
                }
            }
            catch
            {
                // IGNORE
            }

            if (this.filterGraph != null)
            {
                Marshal.ReleaseComObject(this.filterGraph);

                this.filterGraph = null;
            }
        }

        private string TimestampName
        {
            get
            {
                // Each read makes a new timestamp and records it in lastTimestamp.
                lastTimestamp = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);

                return lastTimestamp;
            }
        }
    }
}
