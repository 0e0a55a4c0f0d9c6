/*
 * Fixed-size dialog that shows Form1.AppTitle in 14-point bold Arial above a localized OK button,
 * centred on its parent window.
 */
using System.Drawing;
using System.Windows.Forms;
using Obvaza;

namespace SydeLia
{
	/// <summary>
	/// About dialog: the product title and an OK button.
	/// </summary>
	public class About : Form
	{
		private Label label1;

		private Button button1;

		public About()
		{
			this.label1 = new Label();
			this.label1.Font = new Font("Arial", 14f, FontStyle.Bold);
			this.label1.Location = new Point(20, 20);
			this.label1.Size = new Size(300, 40);
			this.label1.Text = Form1.AppTitle;
			this.button1 = new Button();
			// The OK result closes the dialog when it is shown modally, and AcceptButton lets
			// Enter do the same.
			this.button1.DialogResult = DialogResult.OK;
			this.button1.Location = new Point(125, 70);
			this.button1.Size = new Size(90, 32);
			this.button1.Text = Localizer.SelectLocalized("OK", "确定", "確定", "확정");
			base.AcceptButton = this.button1;
			base.ClientSize = new Size(340, 120);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.button1);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.ShowIcon = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = Localizer.SelectLocalized("About", "关于", "關於", "정보");
		}
	}
}
