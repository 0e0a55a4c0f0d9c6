// Stand-in for DirectShowLib's device list (the microscope camera is a device these machines lack).
// With the environment variable STUB_CAMERA naming a readable image file, one video input device is
// listed: a microscope whose frames are that image. Otherwise no device is listed.
using System;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public class DsDevice
    {
        private DsDevice(string name, string devicePath)
        {
            this.Name = name;
            this.DevicePath = devicePath;
        }

        /// <summary>Always null here: there is one stand-in camera, and the graph opens it itself.</summary>
        public IMoniker Mon
        {
            get { return null; }
        }

        public string Name { get; private set; }

        public string DevicePath { get; private set; }

        internal static string CameraImage
        {
            get { return Environment.GetEnvironmentVariable("STUB_CAMERA"); }
        }

        public static DsDevice[] GetDevicesOfCat(Guid FilterCategory)
        {
            if (FilterCategory == DirectShowLib.FilterCategory.VideoInputDevice && ImageSource.Readable(CameraImage))
            {
                return new DsDevice[]
                {
                    new DsDevice("USB Microscope", @"\\?\usb#vid_a16f&pid_0304&mi_00#stub#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global")
                };
            }
            return new DsDevice[0];
        }
    }
}
