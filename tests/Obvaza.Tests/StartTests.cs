/*
 * Starts the program with and without a camera and checks which windows and toolbars come up, and
 * that Exit disposes the main form.
 */
using System.Windows.Forms;
using Xunit;

namespace Obvaza.Tests
{
    public class StartTests : TestSupport
    {
        [Fact]
        public void StartsWithTheCameraThenExits()
        {
            // With the camera, the toolbars, panel3, the libraries window and the camera window
            // are all shown, and the start-up alert is already disposed.
            Form1 form = this.StartProgram(true);

            Assert.True(Get<ToolStrip>(form, "toolStrip1").Visible);
            Assert.True(Get<ToolStrip>(form, "toolStrip2").Visible);
            Assert.True(Get<Panel>(form, "panel3").Visible);
            Assert.True(OpenFormsChecker.LibrariesInstance.Visible);
            Assert.Equal("측정 결과", OpenFormsChecker.LibrariesInstance.tabControl1.TabPages[1].Text);
            Assert.True(form.CameraWindow.Visible);
            Assert.True(form.CameraWindow.panel1.Visible);
            Assert.True(Get<FormAlert>(form, "alertForm").IsDisposed);

            Get<ToolStripMenuItem>(form, "ExitToolStripMenuItem").PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void WithoutTheCameraAsksToConnectIt()
        {
            Form1 form = this.StartProgram(false);
            FormAlert alert = Get<FormAlert>(form, "alertForm");

            // Without the camera, messages are pumped until the alert's text box holds its prompt.
            // The toolbars stay hidden and no camera window is created.
            Assert.True(PumpUntil(() => alert.textBox1.Text == "현미경을 연결합니다"));
            Assert.False(Get<ToolStrip>(form, "toolStrip1").Visible);
            Assert.Null(form.CameraWindow);
        }
    }
}
