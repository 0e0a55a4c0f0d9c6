/*
 * Read-only text fills a small window that has no control box and is titled with Form1.AppTitle.
 * It starts with a localized detecting-device message, and textBox1 is public so other code can
 * change that text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obvaza
{
	/// <summary>
	/// Start-up status shown until a microscope is found.
	/// </summary>
	public class FormAlert : Form
	{
		public TextBox textBox1;

		public FormAlert()
		{
			this.textBox1 = new TextBox();
			this.textBox1.BorderStyle = BorderStyle.None;
			this.textBox1.Dock = DockStyle.Fill;
			this.textBox1.Multiline = true;
			this.textBox1.ReadOnly = true;
			this.textBox1.Text = Localizer.SelectLocalized("Detecting device...", "正在检测设备...", "正在檢測設備...", "장치를 찾는 중...");
			base.ClientSize = new Size(360, 80);
			base.Controls.Add(this.textBox1);
			base.ControlBox = false;
			base.Name = "FormAlert";
			this.Text = Form1.AppTitle;
		}
	}
}
