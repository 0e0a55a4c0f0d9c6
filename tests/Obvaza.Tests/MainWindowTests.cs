/*
 * Checks Form1's handling of pictures: opening a file that is already open, the pen colour, width
 * and style choices, the ruler, and the tiling of picture windows. Open pictures are looked up
 * through the static DocumentCache tables, keyed by path or file name. Private handlers are
 * invoked by name with the arguments that a click would pass.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Obvaza.Tests
{
    /// <summary>
    /// The main window's picture handling: opening, pen choices, ruler and window arrangement.
    /// </summary>
    public class MainWindowTests : TestSupport
    {
        private readonly Form1 form;

        public MainWindowTests()
        {
            this.form = this.StartProgram(false);
        }

        [Fact]
        public void OpeningAnOpenFileOnlyActivatesItsWindow()
        {
            string path = this.WriteImage("slide.png", 640, 480);

            AnswerFileDialog(path);
            PressTool(this.form, "FilePic");
            AnswerFileDialog(path);
            // Opening the same path a second time, this time by the menu, must not add a second
            // Picture child.
            Get<ToolStripMenuItem>(this.form, "OpenPicToolStripMenuItem").PerformClick();

            Picture picture = (Picture)DocumentCache.PicturesByPath[path];
            Assert.Single(this.form.MdiChildren.OfType<Picture>());
            Assert.Equal(path, picture.FileName);
            Assert.Same(picture.pictureBox1.Parent, picture.panel2);
        }

        [Fact]
        public void ColourWidthAndStyleChoicesSetTheNextShapesPen()
        {
            ShowLibraries();
            Picture picture = this.OpenPicture(this.WriteImage("slide.png", 640, 480), this.form);
            Call(this.form, "penw4_Click", null, EventArgs.Empty);
            Call(this.form, "ps02_Click", null, EventArgs.Empty);
            // The clicks land at x = 51 + 6 × 26 + 5 = 212 and x = 51 + 6 × 26 + 24 = 231, both
            // between 207 and 207 + 26 = 233, and together they give the navy front colour
            // asserted below.
            Call(this.form, "panel3_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 51 + 6 * 26 + 5, 5, 0));
            Call(this.form, "panel3_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 51 + 6 * 26 + 24, 5, 0));

            PressTool(this.form, "Line");
            Drag(picture, 100, 100, 400, 500);

            // The pen is read from the first shape recorded for this picture, which is the line
            // just drawn.
            Pen pen = ((DoubleLineConnector)((ShapeEntry)((DrawingSettings)DocumentCache.SettingsByName[picture.FileName]).Shapes[0]).Shape).FrontPen;
            Assert.Equal(4f, pen.Width);
            Assert.Equal(DashStyle.DashDotDot, pen.DashStyle);
            Assert.Equal(Color.FromArgb(0, 0, 0x80).ToArgb(), pen.Color.ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 0x80).ToArgb(), Get<PictureBox>(this.form, "colorFront").BackColor.ToArgb());
        }

        [Fact]
        public void RulerTogglesTheScaleOnEveryOpenPicture()
        {
            Picture first = this.OpenPicture(this.WriteImage("first.png", 640, 480), this.form);
            Picture second = this.OpenPicture(this.WriteImage("second.png", 640, 480), this.form);
            // Pixel (100, 10) of the rendered canvas is red while the ruler is shown and white
            // once it is off.
            Func<Picture, Color> tick = picture => ((Bitmap)((AnnotationCanvas)DocumentCache.CanvasesByName[picture.FileName]).RenderedImage).GetPixel(100, 10);

            PressTool(this.form, "Ruler");
            Assert.Equal(Color.Red.ToArgb(), tick(first).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), tick(second).ToArgb());

            Get<ToolStripMenuItem>(this.form, "RulerToolStripMenuItem").PerformClick();
            Assert.Equal(Color.White.ToArgb(), tick(first).ToArgb());
        }

        [Fact]
        public void WindowMenuArrangesThePictures()
        {
            Picture first = this.OpenPicture(this.WriteImage("first.png", 100, 100), this.form);
            Picture second = this.OpenPicture(this.WriteImage("second.png", 100, 100), this.form);

            // Vertical tiling sets the windows side by side on one top edge; horizontal tiling
            // stacks them on one left edge.
            Get<ToolStripMenuItem>(this.form, "TileVerticalToolStripMenuItem").PerformClick();
            Assert.Equal(first.Top, second.Top);
            Assert.NotEqual(first.Left, second.Left);

            Get<ToolStripMenuItem>(this.form, "TileHorizontalToolStripMenuItem").PerformClick();
            Assert.Equal(first.Left, second.Left);
            Assert.NotEqual(first.Top, second.Top);
        }
    }
}
