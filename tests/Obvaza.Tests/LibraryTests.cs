/*
 * Checks the Libraries window and the simple calibration dialog. Calibration lives in the static
 * CalibrateAdd fields RealLength, PixelLength and Unit; the refusal test expects them at 1, 1 and
 * pix, and the others read them after a dialog. Fill shows a dialog modelessly and types the
 * length and pixel counts into its two boxes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Obvaza.Tests
{
    public class LibraryTests : TestSupport
    {
        private static void Fill(CalibrateSimple dialog, string length, string pixels)
        {
            dialog.Show();
            Get<TextBox>(dialog, "textBox1").Text = length;
            Get<TextBox>(dialog, "textBox2").Text = pixels;
        }

        [Fact]
        public void SimpleCalibrationRecalculatesTheOpenPictures()
        {
            ShowLibraries();
            Picture picture = this.OpenPicture(this.WriteImage("slide.png", 640, 480));
            DrawingSettings.CurrentTool = "Line";
            Drag(picture, 100, 100, 400, 500);
            picture.panel2.Refresh();

            CalibrateSimple dialog = new CalibrateSimple();
            // One millimetre per 100 pixels turns the 500-pixel line into 500 × 1 / 100 = 5.000
            // mm, while the detail row keeps the pixel length 500 beside it.
            Fill(dialog, "1", "100");
            Get<Button>(dialog, "button1").PerformClick();

            Assert.Equal("mm", CalibrateAdd.Unit);
            Assert.Contains("Straight Line\tmm\t5.000", ReportRows());
            Assert.Contains("Length 5.000 500", DetailRows());
        }

        [Fact]
        public void SimpleCalibrationRefusesAnEmptyLength()
        {
            CalibrateSimple dialog = new CalibrateSimple();
            Fill(dialog, "", "100");
            bool refused = false;
            AnswerModal(box =>
            {
                refused = true;
                box.Close();
            });

            Get<Button>(dialog, "button1").PerformClick();

            Assert.True(refused);
            Assert.Equal(1.0, CalibrateAdd.RealLength);
            Assert.Equal(1.0, CalibrateAdd.PixelLength);
            Assert.Equal("pix", CalibrateAdd.Unit);
            // The dialog was shown modelessly and never closed, so it is disposed by hand.
            dialog.Dispose();
        }

        [Fact]
        public void PictureTabListsThePictureFolder()
        {
            Libraries libraries = ShowLibraries();
            string folder = Application.StartupPath + @"\CapPicture";
            Directory.CreateDirectory(folder);
            string file = folder + @"\library-test.jpg";
            // An empty file is enough, since the list is built from file names and not from
            // picture contents.
            File.WriteAllText(file, "");
            try
            {
                libraries.LoadPictureList();

                Assert.Contains("library-test.jpg", Get<ListView>(libraries, "listView1").Items.Cast<ListViewItem>().Select(item => item.Text));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CalibrationTabOpensTheCalibrationsOfTheMainWindow()
        {
            Form1 form = this.StartProgram(true);
            Libraries libraries = OpenFormsChecker.LibrariesInstance;

            Get<ToolStripMenuItem>(form, "CalibrateToolStripMenuItem").PerformClick();
            // Tab index 2 is the calibration tab, as its title asserted at the end shows.
            Assert.Equal(2, libraries.tabControl1.SelectedIndex);

            AnswerModal(dialog =>
            {
                Fill((CalibrateSimple)dialog, "2", "50");
                Get<Button>(dialog, "button1").PerformClick();
            }, typeof(CalibrateSimple));
            Get<Button>(libraries, "button1").PerformClick();
            // button1 opens the simple dialog, which is answered with 2 mm over 50 pixels, and the
            // label then shows that pair.
            Assert.Equal("2 mm = 50 pixel", Get<Label>(libraries, "label1").Text);

            Get<Button>(libraries, "button2").PerformClick();
            Assert.NotNull(form.AutoCalibrateWindow);

            Get<ToolStripMenuItem>(form, "ENToolStripMenuItem").PerformClick();
            Assert.Equal("Calibration", libraries.tabControl1.TabPages[2].Text);
        }
    }
}
