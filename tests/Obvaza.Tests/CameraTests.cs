/*
 * Drives the main window Form1 with a camera attached and checks the saved still, the frozen frame
 * that is measured and exported, the stored capture size and the frame sizes it gives, stopping
 * and restarting, full screen and auto calibration. Tools are pressed by name, and modal dialogs
 * are answered by callbacks queued before the press that opens them. Private members such as the
 * captureDevice field are read by name, and where the device is rebuilt the test waits with
 * PumpUntil until it appears.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DirectShowLib;
using Xunit;

namespace Obvaza.Tests
{
    /// <summary>
    /// The camera, through the stand-in device whose frames are the sample image: red, green, blue
    /// and white quarters.
    /// </summary>
    public class CameraTests : TestSupport
    {
        [Fact]
        public void CapturePictureSavesTheFrameUprightAtTheChosenSize()
        {
            Form1 form = this.StartProgram(true);
            string folder = Application.StartupPath + @"\CapPicture";
            // The files already in the folder let Except(before).Single() pick out the one new
            // picture; it fails if the press saved none or more than one.
            string[] before = Directory.GetFiles(folder);

            PressTool(form, "CapPic");

            string saved = Directory.GetFiles(folder).Except(before).Single();
            try
            {
                // The name opens with the current month and day in MMdd form and a dash, five
                // characters in all.
                Assert.Equal(string.Format("{0:MMdd}", DateTime.Now) + "-", Path.GetFileName(saved).Substring(0, 5));
                using (Stream stream = File.OpenRead(saved))
                using (Bitmap picture = new Bitmap(stream))
                {
                    Assert.Equal(new Size(PubCapture.ResultWidth, PubCapture.ResultHeight), picture.Size);
                    // The samples sit at the centres of the two left quarters, a quarter and three
                    // quarters of the way down; red above blue shows that the rows were not left
                    // in the bottom-up order of an RGB24 frame with positive height.
                    Color topLeft = picture.GetPixel(picture.Width / 4, picture.Height / 4);
                    Color bottomLeft = picture.GetPixel(picture.Width / 4, picture.Height * 3 / 4);
                    Assert.True(topLeft.R > 200 && topLeft.G < 60 && topLeft.B < 60, "top left is red: " + topLeft);
                    Assert.True(bottomLeft.B > 200 && bottomLeft.R < 60 && bottomLeft.G < 60, "bottom left is blue: " + bottomLeft);
                }
            }
            finally
            {
                // Deleting in finally leaves the shared CapPicture folder as it was, even when an
                // assertion fails.
                File.Delete(saved);
            }
        }

        [Fact]
        public void PauseFreezesTheFrameForMeasuring()
        {
            StoreEnglish();
            Form1 form = this.StartProgram(true);

            PressTool(form, "Play");
            Assert.False(form.CameraWindow.panel1.Visible);
            Assert.True(form.CameraWindow.panel2.Visible);
            Call(form.CameraWindow, "OnActivated", EventArgs.Empty);
            PressTool(form, "Line");
            // The drag runs 300 pixels across and 400 down, so the line is sqrt(300² + 400²) = 500
            // pixels, the 500.000 asserted below.
            Drag(form.CameraWindow, 100, 100, 400, 500);
            // Refresh repaints panel2 at once, before the report rows are read.
            form.CameraWindow.panel2.Refresh();

            Assert.Contains("Straight Line\tpix\t500.000", ReportRows());
            string excel = Path.Combine(this.WorkDir, "camera.xls");
            AnswerFileDialog(excel);
            PressTool(form, "OutExcel");
            Assert.Contains("Straight Line\tpix\t500.000", File.ReadAllLines(excel));
            string document = Path.Combine(this.WorkDir, "camera.doc");
            form.ExportWordDocument(document);
            Assert.Contains("Project: real time measure", File.ReadAllLines(document));
        }

        [Fact]
        public void ExportsOfTheLiveCameraAskForAMeasurementFirst()
        {
            Form1 form = this.StartProgram(true);
            Call(form.CameraWindow, "OnActivated", EventArgs.Empty);
            string asked = null;
            // The answer gathers the texts of the box's controls plus its msgbox_text field, so
            // the prompt is found wherever the box shows it, and then closes the box so that the
            // press can return.
            AnswerModal(box =>
            {
                asked = string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text)) + Get<string>(box, "msgbox_text");
                box.Close();
            });

            PressTool(form, "Outlook");

            Assert.Contains("먼저 측정을 하세요", asked);
            // The Outlook export writes its drafts under outbox, where ExportTests reads them, so
            // a missing folder means no draft was made.
            Assert.False(Directory.Exists("outbox"));
        }

        [Fact]
        public void CaptureSizeChoiceIsStoredAndRebuildsTheCamera()
        {
            Form1 form = this.StartProgram(true);
            Camera first = form.CameraWindow;
            AnswerModal(dialog =>
            {
                Get<RadioButton>(dialog, "radioButton4").Checked = true;
                Get<Button>(dialog, "button1").PerformClick();
            }, typeof(PubCapture));

            PressTool(form, "OpenVideo");

            Assert.True(form.Enabled);
            Assert.Contains("size_type=4", File.ReadAllLines("Settings.ini"));
            // Choice 4 gives a 2048×1536 result while the device below delivers 1280×960 frames,
            // 1.6 times larger on each side.
            Assert.Equal(new Size(2048, 1536), new Size(PubCapture.ResultWidth, PubCapture.ResultHeight));
            Assert.NotSame(first, form.CameraWindow);
            // The device comes back only after the camera is rebuilt, so the test waits for it
            // before reading its frame size.
            Assert.True(PumpUntil(() => Get<object>(form, "captureDevice") != null));
            Func<Size> frame = () =>
            {
                object device = Get<object>(form, "captureDevice");
                return new Size((int)device.GetType().GetProperty("FrameWidth").GetValue(device), (int)device.GetType().GetProperty("FrameHeight").GetValue(device));
            };
            Assert.Equal(new Size(1280, 960), frame());

            AnswerModal(dialog =>
            {
                Get<RadioButton>(dialog, "radioButton3").Checked = true;
                Get<Button>(dialog, "button1").PerformClick();
            }, typeof(PubCapture));
            PressTool(form, "OpenVideo");
            Assert.True(PumpUntil(() => Get<object>(form, "captureDevice") != null));
            Assert.Equal(new Size(640, 480), frame());
        }

        [Fact]
        public void StopClosesTheCameraAndPlayOpensItAgain()
        {
            Form1 form = this.StartProgram(true);

            PressTool(form, "Stop");
            // Stop releases both the camera window and the device; Play then builds a new window
            // at once, but the device appears only later.
            Assert.Null(form.CameraWindow);
            Assert.Null(Get<object>(form, "captureDevice"));

            PressTool(form, "Play");
            Assert.NotNull(form.CameraWindow);
            Assert.True(PumpUntil(() => Get<object>(form, "captureDevice") != null));
        }

        [Fact]
        public void FullScreenReachesTheCaptureDevicesVideoWindow()
        {
            Form1 form = this.StartProgram(true);
            Call(form.CameraWindow, "OnActivated", EventArgs.Empty);

            form.ToggleFullScreenView();

            OABool mode;
            // The mode is read back through the camera window's VideoWindow, so the toggle has to
            // reach the device's video window and not only the form.
            form.CameraWindow.VideoWindow.get_FullScreenMode(out mode);
            Assert.Equal(OABool.True, mode);
        }

        [Fact]
        public void AutoCalibrationShowsFramesUntilClosed()
        {
            Form1 form = this.StartProgram(true);

            form.ShowAutoCalibration();
            Assert.True(PumpUntil(() => form.AutoCalibrateWindow.panel1.BackgroundImage != null));
            form.AutoCalibrateWindow.Close();

            // Closing the window sets the static CalibrationStopped flag and clears
            // AutoCalibrateWindow, so a second ShowAutoCalibration creates a new window.
            Assert.True(Form1.CalibrationStopped);
            Assert.Null(form.AutoCalibrateWindow);
            form.ShowAutoCalibration();
            Assert.NotNull(form.AutoCalibrateWindow);
        }
    }
}
