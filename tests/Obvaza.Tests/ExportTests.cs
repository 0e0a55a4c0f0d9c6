/*
 * Checks the exports of one picture measured with two straight lines and a rectangle: the Outlook
 * draft, the Word document, the report text from Excel and Word, and the saved picture. xUnit
 * builds a new instance for each test, so the constructor opens and measures a fresh picture
 * before every one. It stores English first, so that the asserted labels match.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Obvaza.Tests
{
    /// <summary>
    /// Exports of a picture measured with two lines and a rectangle, in English.
    /// </summary>
    public class ExportTests : TestSupport
    {
        private readonly Form1 form;

        private readonly Picture picture;

        public ExportTests()
        {
            StoreEnglish();
            this.form = this.StartProgram(false);
            this.picture = this.OpenPicture(this.WriteImage("slide.png", 640, 480), this.form);
            PressTool(this.form, "Line");
            Drag(this.picture, 100, 100, 400, 500);
            // This line is 200 pixels long; the first one, from (100,100) to (400,500), is 500.
            Drag(this.picture, 100, 100, 100, 300);
            PressTool(this.form, "Rectangle");
            // The rectangle is 300 by 200 pixels, so its perimeter is 2 × (300 + 200) = 1000 and
            // its area is 60000, the four figures in its rows.
            Drag(this.picture, 50, 50, 350, 250);
            this.picture.panel2.Refresh();
        }

        [Fact]
        public void OutlookDraftHoldsThePictureAndOneTablePerBlock()
        {
            PressTool(this.form, "Outlook");

            string[] draft = File.ReadAllLines(Directory.GetFiles("outbox").Single());
            Assert.Equal("Subject: Project: slide.png", draft[2]);
            string attachment = draft[3].Substring("Attachment: ".Length);
            Assert.EndsWith("Measurements Picture.jpg", attachment);
            using (Image sent = Image.FromStream(File.OpenRead(attachment)))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, sent.RawFormat.Guid);
            }
            // Backslashes become slashes so that Path can find the attachment's folder on systems
            // where backslash is not a separator; that folder is then removed.
            Directory.Delete(Path.GetDirectoryName(Path.GetFullPath(attachment.Replace('\\', '/'))), true);
            string body = string.Join("\n", draft.Skip(5));
            Assert.Contains("<tr><td style=\"font-weight:bold;\">Mode</td><td style=\"font-weight:bold;\">Unit</td><td style=\"font-weight:bold;\">Length</td></tr>", body);
            Assert.Contains("<tr><td>Straight Line</td><td>pix</td><td>200.000</td></tr>", body);
            Assert.Contains("<tr><td>Rectangle</td><td>pix</td><td>300.000</td><td>200.000</td><td>1000.000</td><td>60000.000</td></tr>", body);
            // Splitting on the bold header row and subtracting one counts the header rows: one for
            // the lines' table and one for the rectangle's.
            Assert.Equal(2, body.Split(new[] { "<tr><td style=\"font-weight:bold;\">Mode" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void WordDocumentHoldsTitleTablesAndPicture()
        {
            string document = Path.Combine(this.WorkDir, "report.doc");

            string result = this.form.ExportWordDocument(document);

            Assert.StartsWith(document, result);
            string[] lines = File.ReadAllLines(document);
            Assert.Equal("CALDEDOR Output Word", lines[0]);
            Assert.Equal("Project: slide.png", lines[1]);
            Assert.StartsWith("Time: ", lines[2]);
            Assert.Contains("Mode\tUnit\tLength", lines);
            Assert.Contains("Straight Line\tpix\t500.000", lines);
            Assert.Contains("Rectangle\tpix\t300.000\t200.000\t1000.000\t60000.000", lines);
            Assert.StartsWith("[Picture: " + this.WorkDir, lines.Single(line => line.StartsWith("[Picture")));
            // The picture was inserted from a path under WorkDir, yet no .jpg is left directly in
            // WorkDir afterwards.
            Assert.Empty(Directory.GetFiles(this.WorkDir, "*.jpg"));
        }

        [Fact]
        public void ExcelAndWordExportsWriteTheReportText()
        {
            string excel = Path.Combine(this.WorkDir, "report.xls");
            string word = Path.Combine(this.WorkDir, "report.doc");

            AnswerFileDialog(excel);
            PressTool(this.form, "OutExcel");
            AnswerFileDialog(word);
            Get<ToolStripMenuItem>(this.form, "OutputWordToolStripMenuItem").PerformClick();

            // Through the menu, both exports write exactly the trimmed report text, unlike
            // ExportWordDocument above, which builds a titled document.
            Assert.Equal(DrawingSettings.ReportText.Trim(), File.ReadAllText(excel));
            Assert.Equal(DrawingSettings.ReportText.Trim(), File.ReadAllText(word));
            Assert.StartsWith("Mode\tUnit\tLength\r\nStraight Line\tpix\t500.000", File.ReadAllText(excel));
        }

        [Theory]
        [InlineData("jpg")]
        [InlineData("png")]
        public void PictureSavesWithItsMeasurementsInTheChosenFormat(string extension)
        {
            string file = Path.Combine(this.WorkDir, "measured." + extension);

            AnswerFileDialog(file);
            PressTool(this.form, "Jpg");

            using (Bitmap saved = new Bitmap(file))
            {
                Assert.Equal(extension == "jpg" ? ImageFormat.Jpeg.Guid : ImageFormat.Png.Guid, saved.RawFormat.Guid);
                // (100, 200) is the middle of the second line, which runs from (100,100) to
                // (100,300).
                Color onLine = saved.GetPixel(100, 200);
                Assert.True(onLine.R > 150 && onLine.G < 100, "the line is drawn: " + onLine);
            }
        }
    }
}
