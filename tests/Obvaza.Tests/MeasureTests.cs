/*
 * Drives each measuring tool on one opened 640 by 480 picture the way a user would. Use switches
 * the tool in DrawingSettings, and the Drag and Click helpers feed the picture window's mouse
 * handlers. A panel refresh then runs the paint that turns the recorded shapes into report rows,
 * detail rows and list items. The assertions only read those outputs, so every test refreshes
 * before reading them. Expected values are worked out from the pixel coordinates passed in.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Xunit;

namespace Obvaza.Tests
{
    /// <summary>
    /// Measuring on an opened picture: each tool through the picture window's mouse handlers, then
    /// its paint, which lists the results and writes the report rows.
    /// </summary>
    public class MeasureTests : TestSupport
    {
        private readonly Picture picture;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with the libraries
        /// window shown and its own newly written slide.png open.
        /// </summary>
        public MeasureTests()
        {
            ShowLibraries();
            this.picture = this.OpenPicture(this.WriteImage("slide.png", 640, 480));
        }

        /// <summary>
        /// Records the outgoing tool in PreviousTool before setting CurrentTool, so both settings
        /// change together whenever a test switches tools.
        /// </summary>
        private void Use(string tool)
        {
            DrawingSettings.PreviousTool = DrawingSettings.CurrentTool;
            DrawingSettings.CurrentTool = tool;
        }

        [Fact]
        public void DragToolsMeasureLineRectangleCircleAndEllipse()
        {
            this.Use("Line");
            // A 300 by 400 move, so the line is 500 pixels long.
            Drag(this.picture, 100, 100, 400, 500);
            this.Use("Rectangle");
            // 300 wide and 200 high gives a perimeter of 1000 and an area of 60000.
            Drag(this.picture, 50, 50, 350, 250);
            this.Use("Cricle");
            // A 100-pixel drag: the row gives radius 50, diameter 100, circumference 314.159 and
            // area 7853.982, which is π·50².
            Drag(this.picture, 200, 200, 300, 200);
            this.Use("Ellipse");
            // Dragging up and to the left still spans a 200 by 100 box, and the area 15707.963 is
            // π·100·50.
            Drag(this.picture, 300, 400, 100, 300);
            // Forces the paint that lists the shapes and writes the rows read below.
            this.picture.panel2.Refresh();

            string[] rows = ReportRows();
            Assert.Contains("Straight Line\tpix\t500.000", rows);
            Assert.Contains("Rectangle\tpix\t300.000\t200.000\t1000.000\t60000.000", rows);
            Assert.Contains("Cyclometry\tpix\t50.000\t100.000\t314.159\t7853.982", rows);
            Assert.Contains("Ellipse\tpix\t200.000\t100.000\t484.421\t15707.963", rows);
            // A detail row gives the value to three places, followed by its whole-number form.
            Assert.Contains("Length 500.000 500", DetailRows());
            // One list item for each measured shape.
            Assert.Equal(4, OpenFormsChecker.LibrariesInstance.listView2.Items.Count);
        }

        [Fact]
        public void LineNeedsADragOfMoreThanTenPixels()
        {
            this.Use("Line");
            // The first drag spans exactly 10 pixels (a 6 by 8 move) and the second a little more;
            // only one of the two becomes a listed shape.
            Drag(this.picture, 100, 100, 106, 108);
            Drag(this.picture, 100, 100, 106, 109);
            this.picture.panel2.Refresh();

            Assert.Single(OpenFormsChecker.LibrariesInstance.listView2.Items);
            Assert.Contains("Straight Line\tpix\t10.000", ReportRows());
        }

        [Fact]
        public void PolygonAndPolylineCollectClicksUntilARightClick()
        {
            this.Use("Polygon");
            // Left clicks add vertices, and the right click ends the shape.
            Click(this.picture, 100, 100);
            Click(this.picture, 400, 100);
            Click(this.picture, 400, 500);
            Click(this.picture, 400, 500, MouseButtons.Right);
            this.Use("BreakLine");
            Click(this.picture, 100, 100);
            Click(this.picture, 400, 100);
            Click(this.picture, 400, 500);
            Click(this.picture, 400, 500, MouseButtons.Right);
            this.picture.panel2.Refresh();

            string[] rows = ReportRows();
            // The closed outline is 300 + 400 plus the 500-pixel closing side, which makes 1200.
            // The polyline leaves out the closing side, which makes 700.
            Assert.Contains("Polygon\tpix\t1200.000", rows);
            Assert.Contains("Polyline\tpix\t700.000", rows);
        }

        [Fact]
        public void PolygonOfFewerThanThreePointsIsDropped()
        {
            this.Use("Polygon");
            Click(this.picture, 100, 100);
            Click(this.picture, 400, 100);
            // Two vertices and then a right click: the shape is discarded, so nothing is listed
            // and the report stays empty.
            Click(this.picture, 400, 100, MouseButtons.Right);
            this.picture.panel2.Refresh();

            Assert.Empty(OpenFormsChecker.LibrariesInstance.listView2.Items);
            Assert.Equal("", DrawingSettings.ReportText);
        }

        [Fact]
        public void ClickToolsMeasureAngleArcAndDistance()
        {
            this.Use("PointLine");
            Drag(this.picture, 100, 400, 500, 400);
            this.Use("Angle");
            // The three clicks that follow form a right angle at (100,100), with legs running 200
            // pixels right and 200 pixels down.
            Mouse(this.picture.pictureBox1, "MouseMove", MouseButtons.None, 200, 200);
            Click(this.picture, 300, 100);
            Click(this.picture, 100, 300);
            Click(this.picture, 100, 100);
            this.Use("Arc");
            // (400,250) and (300,150) both lie 100 pixels from (300,250), and so does (360,170),
            // which is 60 right and 80 up. It sits between them on the short side, so the arc is a
            // quarter circle of length 157.080.
            Click(this.picture, 400, 250);
            Click(this.picture, 300, 150);
            Click(this.picture, 360, 170);
            this.Use("Angle");
            Click(this.picture, 50, 50);
            this.Use("Distance");
            Click(this.picture, 100, 100);
            // A 300 by 400 gap gives a distance of 500.
            Click(this.picture, 400, 500);
            this.picture.panel2.Refresh();

            string[] rows = ReportRows();
            Assert.Contains("Angle\tDegree\t90.000", rows);
            Assert.Contains("Distance\tpix\t500.000", rows);
            Assert.Contains("Radius 100.000 100", DetailRows());
            Assert.Contains("Arc Length 157.080 157", DetailRows());
        }

        [Fact]
        public void ArcTakesTheSideOfTheCircleThroughItsMiddleClick()
        {
            // The first arc's points give the center (300,250). Collinear points have no circle,
            // so both coordinates come back as int.MinValue.
            Assert.Equal(new Point(300, 250), ArcShape.CircleCenter(new Point(400, 250), new Point(300, 150), new Point(360, 170)));
            Assert.Equal(new Point(int.MinValue, int.MinValue), ArcShape.CircleCenter(new Point(0, 0), new Point(10, 10), new Point(20, 20)));

            this.Use("Arc");
            Click(this.picture, 400, 250);
            Click(this.picture, 300, 150);
            // (240,330) also lies 100 from (300,250), but on the far side, so this arc spans 270
            // degrees: 1.5·π·100 = 471.239.
            Click(this.picture, 240, 330);
            Click(this.picture, 600, 240);
            Click(this.picture, 550, 190);
            // These points lie on a circle of radius 50 about (550,240). (580,200) sits between
            // the ends on the short side, giving 90 degrees and π·50/2 = 78.540.
            Click(this.picture, 580, 200);
            this.picture.panel2.Refresh();

            string[] rows = ReportRows();
            Assert.Contains("Arc\tDegree\t270.000\tpix\t100.000\t471.239", rows);
            Assert.Contains("Arc\tDegree\t90.000\tpix\t50.000\t78.540", rows);
        }

        [Fact]
        public void PointLineAndParallelMeasureTheDistanceFromABaseLine()
        {
            this.Use("PointLine");
            // The drag sets the base line and the following click sets the measured point;
            // (300,300) is 100 above y=400.
            Drag(this.picture, 100, 400, 500, 400);
            Click(this.picture, 300, 300);
            this.Use("Parallel");
            Drag(this.picture, 100, 300, 500, 300);
            // (300,150) is 150 above the parallel base at y=300.
            Click(this.picture, 300, 150);
            this.Use("PointLine");
            Drag(this.picture, 200, 100, 200, 400);
            // (260,250) is 60 to the right of the vertical line x=200.
            Click(this.picture, 260, 250);
            this.picture.panel2.Refresh();

            string[] rows = ReportRows();
            Assert.Contains("Dot-Line Distance\tpix\t100.000", rows);
            Assert.Contains("parallel\tpix\t150.000", rows);
            Assert.Contains("Dot-Line Distance\tpix\t60.000", rows);
            // The vertical line is this document's third shape. Its CursorPoint is the foot of the
            // perpendicular from (260,250).
            ShapeEntry vertical = (ShapeEntry)((DrawingSettings)DocumentCache.SettingsByName[this.picture.FileName]).Shapes[2];
            Assert.Equal(new Point(200, 250), ((MeasureGraphic)vertical.Shape).CursorPoint);
        }

        [Fact]
        public void LabelsNumberPerKindAndPerDocument()
        {
            this.Use("CricleLabel");
            // Labels of one kind count up within a document: the two circle labels are 1 and 2,
            // while the square and rhombus labels each start at 1.
            Click(this.picture, 100, 100);
            Click(this.picture, 200, 100);
            this.Use("SquareLabel");
            Click(this.picture, 300, 100);
            this.Use("RhombusLabel");
            Click(this.picture, 400, 100);
            this.picture.panel2.Refresh();
            Assert.Equal(new[] { "Mode Cricle Label", "Label 1", "Mode Cricle Label", "Label 2", "Mode Square Label", "Label 1", "Mode Diamond Label", "Label 1" }, DetailRows());

            // A second document keeps its own count, and its detail rows replace the first
            // document's, so its first label is 1 again.
            Picture second = this.OpenPicture(this.WriteImage("second.png", 640, 480));
            this.Use("CricleLabel");
            Click(second, 100, 100);
            second.panel2.Refresh();
            Assert.Equal(new[] { "Mode Cricle Label", "Label 1" }, DetailRows());
        }

        [Fact]
        public void MagnifierShowsTheSourceTwiceAsLargeUnderTheCursor()
        {
            AnnotationCanvas canvas = (AnnotationCanvas)DocumentCache.CanvasesByName[this.picture.FileName];
            using (Graphics graphics = Graphics.FromImage(canvas.SourceBitmap))
            {
                // A vertical line in the source, 10 pixels to the right of where the cursor will
                // be.
                graphics.DrawLine(Pens.Black, 210, 0, 210, 479);
            }
            Bitmap screen = new Bitmap(640, 480);
            using (Graphics graphics = Graphics.FromImage(screen))
            {
                // DrawMagnifier is invoked by name with the cursor at (200,100).
                Call(canvas, "DrawMagnifier", graphics, new MouseEventArgs(MouseButtons.Left, 1, 200, 100, 0));
            }

            // At twice the size, source column 210 appears 20 pixels right of the cursor, at 220,
            // while screen column 210 shows source content without the line.
            Assert.True(screen.GetPixel(220, 100).R < 128);
            Assert.Equal(Color.White.ToArgb(), screen.GetPixel(210, 100).ToArgb());
        }
    }
}
