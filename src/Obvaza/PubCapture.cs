/*
 * A dialog for choosing one of six capture resolutions, which it publishes through static fields.
 * SelectedSize holds the choice as 1 to 6, and ApplyResolution turns it into ResultWidth and
 * ResultHeight. On Shown the radio buttons are set from SelectedSize. On OK the checked button is
 * stored back and applied, then written to Settings.ini, and the owner's devices are released.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obvaza
{
	public class PubCapture : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		public static int ResultWidth = 640;
		public static int ResultHeight = 480;
		public const int Size240 = 240;
		public const int Size320 = 320;
		public const int Size360 = 360;
		public const int Size480 = 480;
		public const int Size640 = 640;
		public const int Size960 = 960;
		public const int Size1280 = 1280;
		public const int Size1200 = 1200;
		public const int Size1600 = 1600;
		/// <summary>
		/// 1 to 6, matching radioButton1 to radioButton6 in order; both switch statements ignore
		/// other values.
		/// </summary>
		public static int SelectedSize = 1;
		public static int Height1536 = 1536;
		public static int Width2048 = 2048;
		public static int Height1944 = 1944;
		public static int Width2592 = 2592;
		public static int Height2448 = 2448;
		public static int Width3264 = 3264;
		private RadioButton radioButton1;
		private RadioButton radioButton2;
		private RadioButton radioButton3;
		private RadioButton radioButton4;
		private RadioButton radioButton6;
		private RadioButton radioButton5;
		private IniFile settingsFile = new IniFile("Settings.ini");

		public PubCapture()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Requires the dialog's Owner to be a Form1: another owner type makes the cast throw, and
		/// a missing owner fails at ReleaseDevices. Example: with radioButton4 checked,
		/// SelectedSize becomes 4, ResultWidth 2048 and ResultHeight 1536, and size_type=4 is
		/// written under program.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			if (this.radioButton1.Checked)
			{
				PubCapture.SelectedSize = 1;
			}
			else if (this.radioButton2.Checked)
			{
				PubCapture.SelectedSize = 2;
			}
			else if (this.radioButton3.Checked)
			{
				PubCapture.SelectedSize = 3;
			}
			else if (this.radioButton4.Checked)
			{
				PubCapture.SelectedSize = 4;
			}
			else if (this.radioButton5.Checked)
			{
				PubCapture.SelectedSize = 5;
			}
			else if (this.radioButton6.Checked)
			{
				PubCapture.SelectedSize = 6;
			}
			// The static width and height are updated before ReleaseDevices runs, so they already
			// hold the new size when the owner's code continues.
			PubCapture.ApplyResolution();
			base.DialogResult = DialogResult.OK;
			this.settingsFile.WriteValue("program", "size_type", Convert.ToString(PubCapture.SelectedSize));
			Form1 form = (Form1)base.Owner;
			form.ReleaseDevices();
			if (PubCapture.SelectedSize > 0)
			{
				form.WindowState = FormWindowState.Normal;
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
		}

		private void InitializeComponent()
		{
			this.radioButton1 = new RadioButton();
			this.radioButton2 = new RadioButton();
			this.radioButton3 = new RadioButton();
			this.button1 = new Button();
			this.button2 = new Button();
			this.radioButton4 = new RadioButton();
			this.radioButton5 = new RadioButton();
			this.radioButton6 = new RadioButton();
			base.SuspendLayout();
			this.radioButton1.AutoSize = true;
			this.radioButton1.Checked = true;
			this.radioButton1.Location = new Point(38, 12);
			this.radioButton1.Margin = new Padding(4);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new Size(177, 22);
			this.radioButton1.TabIndex = 0;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "640*480   (0.3M)";
			this.radioButton1.UseVisualStyleBackColor = true;
			this.radioButton2.AutoSize = true;
			this.radioButton2.Location = new Point(38, 47);
			this.radioButton2.Margin = new Padding(4);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new Size(177, 22);
			this.radioButton2.TabIndex = 0;
			this.radioButton2.Text = "1280*960  (1.3M)";
			this.radioButton2.UseVisualStyleBackColor = true;
			this.radioButton3.AutoSize = true;
			this.radioButton3.Location = new Point(38, 82);
			this.radioButton3.Margin = new Padding(4);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.Size = new Size(177, 22);
			this.radioButton3.TabIndex = 0;
			this.radioButton3.TabStop = true;
			this.radioButton3.Text = "1600*1200 ( 2M )";
			this.radioButton3.UseVisualStyleBackColor = true;
			this.button1.Location = new Point(36, 234);
			this.button1.Margin = new Padding(4);
			this.button1.Name = "button1";
			this.button1.Size = new Size(74, 34);
			this.button1.TabIndex = 1;
			this.button1.Text = "确定";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			this.button2.Location = new Point(135, 234);
			this.button2.Margin = new Padding(4);
			this.button2.Name = "button2";
			this.button2.Size = new Size(74, 34);
			this.button2.TabIndex = 2;
			this.button2.Text = "取消";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new EventHandler(this.button2_Click);
			this.radioButton4.AutoSize = true;
			this.radioButton4.Location = new Point(38, 117);
			this.radioButton4.Margin = new Padding(4);
			this.radioButton4.Name = "radioButton4";
			this.radioButton4.Size = new Size(177, 22);
			this.radioButton4.TabIndex = 3;
			this.radioButton4.TabStop = true;
			this.radioButton4.Text = "2048*1536 ( 3M )";
			this.radioButton4.UseVisualStyleBackColor = true;
			this.radioButton5.AutoSize = true;
			this.radioButton5.Location = new Point(38, 152);
			this.radioButton5.Margin = new Padding(4);
			this.radioButton5.Name = "radioButton5";
			this.radioButton5.Size = new Size(177, 22);
			this.radioButton5.TabIndex = 4;
			this.radioButton5.TabStop = true;
			this.radioButton5.Text = "2592*1944 ( 5M )";
			this.radioButton5.UseVisualStyleBackColor = true;
			this.radioButton6.AutoSize = true;
			this.radioButton6.Location = new Point(38, 187);
			this.radioButton6.Name = "radioButton6";
			this.radioButton6.Size = new Size(177, 22);
			this.radioButton6.TabIndex = 5;
			this.radioButton6.TabStop = true;
			this.radioButton6.Text = "3264*2448 ( 8M )";
			this.radioButton6.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new SizeF(9f, 18f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(254, 290);
			base.ControlBox = false;
			base.Controls.Add(this.radioButton6);
			base.Controls.Add(this.radioButton5);
			base.Controls.Add(this.radioButton4);
			base.Controls.Add(this.button2);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.radioButton3);
			base.Controls.Add(this.radioButton2);
			base.Controls.Add(this.radioButton1);
			base.Margin = new Padding(4);
			base.Name = "PubCapture";
			base.ShowIcon = false;
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "视频大小设置";
			base.Activated += new EventHandler(this.PubCapture_Activated);
			base.Load += new EventHandler(this.PubCapture_Load);
			base.Shown += new EventHandler(this.PubCapture_Shown);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		public void SelectCurrentSize()
		{
			switch (PubCapture.SelectedSize)
			{
			case 1:
				this.radioButton1.Checked = true;
				this.radioButton1.Focus();
				return;
			case 2:
				this.radioButton2.Checked = true;
				this.radioButton2.Focus();
				return;
			case 3:
				this.radioButton3.Checked = true;
				this.radioButton3.Focus();
				return;
			case 4:
				this.radioButton4.Checked = true;
				this.radioButton4.Focus();
				return;
			case 5:
				this.radioButton5.Checked = true;
				this.radioButton5.Focus();
				return;
			case 6:
				this.radioButton6.Checked = true;
				this.radioButton6.Focus();
				return;
			default:
				return;
			}
		}

		private void PubCapture_Activated(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Replaces the designer's Chinese captions with the ones for the current
		/// Localizer.Language.
		/// </summary>
		private void PubCapture_Load(object sender, EventArgs e)
		{
			this.Text = Localizer.SelectLocalized("Set camera size", "视频大小设置", "視頻大小設置", "비디오 크기 설정");
			this.button1.Text = Localizer.SelectLocalized("OK", "确定", "確定", "확정");
			this.button2.Text = Localizer.SelectLocalized("Cancel", "取消", "取消", "취소");
		}

		/// <summary>
		/// Radio state is synced on Shown rather than in the constructor, so a SelectedSize changed
		/// between construction and display is still reflected.
		/// </summary>
		private void PubCapture_Shown(object sender, EventArgs e)
		{
			this.SelectCurrentSize();
		}

		/// <summary>
		/// A value outside 1 to 6 leaves ResultWidth and ResultHeight at their previous values,
		/// initially 640 by 480.
		/// </summary>
		public static void ApplyResolution()
		{
			switch (PubCapture.SelectedSize)
			{
			case 1:
				PubCapture.ResultWidth = 640;
				PubCapture.ResultHeight = 480;
				return;
			case 2:
				PubCapture.ResultWidth = 1280;
				PubCapture.ResultHeight = 960;
				return;
			case 3:
				PubCapture.ResultWidth = 1600;
				PubCapture.ResultHeight = 1200;
				return;
			case 4:
				PubCapture.ResultWidth = 2048;
				PubCapture.ResultHeight = 1536;
				return;
			case 5:
				PubCapture.ResultWidth = 2592;
				PubCapture.ResultHeight = 1944;
				return;
			case 6:
				PubCapture.ResultWidth = 3264;
				PubCapture.ResultHeight = 2448;
				return;
			default:
				return;
			}
		}
	}
}
