/*
 * Dialog that shows the current CalibrateAdd lengths and unit. On OK it checks them, writes them
 * back to CalibrateAdd and repaints every open picture and the camera window so their measurements
 * use the new scale. Cancel leaves CalibrateAdd untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obvaza
{
	/// <summary>
	/// Dialog that sets the calibration from a known length: so many units measure so many pixels.
	/// </summary>
	public class CalibrateSimple : Form
	{
		private Label label1;

		private Label label2;

		private Label label3;

		private TextBox textBox1;

		private TextBox textBox2;

		private ComboBox comboBox1;

		private Button button1;

		private Button button2;

		public CalibrateSimple()
		{
			this.InitializeComponent();
			this.textBox1.Text = Convert.ToString(CalibrateAdd.RealLength);
			this.textBox2.Text = Convert.ToString(CalibrateAdd.PixelLength);
			// Only one unit is offered, but the combo box keeps its default editable style, so
			// CalibrateAdd.Unit gets whatever text the box holds.
			this.comboBox1.Items.Add(Localizer.Translate("毫米(mm)"));
			this.comboBox1.Text = Localizer.Translate("毫米(mm)");
			this.Text = Localizer.SelectLocalized("Simple Calibration", "简单标定", "簡單標定", "간단 켈리브레이션");
			this.label1.Text = Localizer.SelectLocalized("Real length", "实际长度", "實際長度", "실제 길이");
			this.label2.Text = Localizer.SelectLocalized("Pixels", "像素", "像素", "픽셀");
			this.label3.Text = Localizer.Translate("单位");
			this.button1.Text = Localizer.SelectLocalized("OK", "确定", "確定", "확정");
			this.button2.Text = Localizer.SelectLocalized("Cancel", "取消", "取消", "취소");
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.label2 = new Label();
			this.label3 = new Label();
			this.textBox1 = new TextBox();
			this.textBox2 = new TextBox();
			this.comboBox1 = new ComboBox();
			this.button1 = new Button();
			this.button2 = new Button();
			base.SuspendLayout();
			this.label1.Location = new Point(12, 15);
			this.label1.Size = new Size(110, 22);
			this.label2.Location = new Point(12, 50);
			this.label2.Size = new Size(110, 22);
			this.label3.Location = new Point(12, 85);
			this.label3.Size = new Size(110, 22);
			this.textBox1.Location = new Point(130, 12);
			this.textBox1.Size = new Size(120, 25);
			this.textBox2.Location = new Point(130, 47);
			this.textBox2.Size = new Size(120, 25);
			this.comboBox1.Location = new Point(130, 82);
			this.comboBox1.Size = new Size(120, 25);
			this.button1.Location = new Point(40, 125);
			this.button1.Size = new Size(80, 32);
			this.button1.Click += this.button1_Click;
			this.button2.DialogResult = DialogResult.Cancel;
			this.button2.Location = new Point(140, 125);
			this.button2.Size = new Size(80, 32);
			base.AcceptButton = this.button1;
			base.CancelButton = this.button2;
			base.ClientSize = new Size(270, 170);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.textBox1);
			base.Controls.Add(this.textBox2);
			base.Controls.Add(this.comboBox1);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.button2);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "CalibrateSimple";
			base.ShowIcon = false;
			base.StartPosition = FormStartPosition.CenterParent;
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Both lengths must be positive numbers; otherwise a message is shown and nothing changes.
		/// The open documents are then repainted so that their results are recalculated.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			double length;
			double pixels;
			// Parsing uses the current culture, so text, 0 or -5 in either box stops here before
			// anything is stored.
			if (!double.TryParse(this.textBox1.Text, out length) || !double.TryParse(this.textBox2.Text, out pixels) || length <= 0.0 || pixels <= 0.0)
			{
				MessageBox.Show(Localizer.SelectLocalized("Please enter positive numbers", "请输入正数", "請輸入正數", "양수를 입력하세요"));
				return;
			}
			// All three values are stored together, and only after both numbers have passed.
			CalibrateAdd.RealLength = length;
			CalibrateAdd.PixelLength = pixels;
			CalibrateAdd.Unit = this.comboBox1.Text;
			for (int i = 0; i < DocumentCache.PicturesByPath.Count; i++)
			{
				// Refresh paints at once, so each window paints with the flag set just before it.
				AnnotationCanvas.ForceRefresh = true;
				((Picture)DocumentCache.PicturesByPath.GetByIndex(i)).panel2.Refresh();
			}
			if (DrawingSettings.MainForm != null && DrawingSettings.MainForm.CameraWindow != null)
			{
				AnnotationCanvas.ForceRefresh = true;
				DrawingSettings.MainForm.CameraWindow.panel2.Refresh();
			}
			base.DialogResult = DialogResult.OK;
			base.Close();
		}
	}
}
