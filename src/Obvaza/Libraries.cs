/*
 * Docked window with three tabs. The first lists the names in the CapPicture folder. The second
 * has a fixed 180-pixel list on top and a list filling the rest below. The third shows the
 * calibration line and buttons for simple and auto calibration. List columns are created with
 * empty headings and get their text only from ApplyLanguage, which the constructor runs through
 * RefreshWindow.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Obvaza
{
	/// <summary>
	/// Docked window at the right of the main window. Tab 0 lists the captured pictures, tab 1 the
	/// measurement results that AnnotationCanvas writes into listView2 and listView3, tab 2 the
	/// calibration.
	/// </summary>
	public class Libraries : Form
	{
		public TabControl tabControl1;

		private TabPage tabPage1;

		private TabPage tabPage2;

		private TabPage tabPage3;

		private ListView listView1;

		public ListView listView2;

		public ListView listView3;

		private Label label1;

		private Button button1;

		private Button button2;

		public Libraries()
		{
			this.InitializeComponent();
			this.RefreshWindow();
		}

		private void InitializeComponent()
		{
			this.tabControl1 = new TabControl();
			this.tabPage1 = new TabPage();
			this.tabPage2 = new TabPage();
			this.tabPage3 = new TabPage();
			this.listView1 = new ListView();
			this.listView2 = new ListView();
			this.listView3 = new ListView();
			this.label1 = new Label();
			this.button1 = new Button();
			this.button2 = new Button();
			this.tabControl1.SuspendLayout();
			base.SuspendLayout();
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Dock = DockStyle.Fill;
			this.tabControl1.Name = "tabControl1";
			this.tabPage1.Controls.Add(this.listView1);
			this.tabPage1.Name = "tabPage1";
			this.tabPage2.Controls.Add(this.listView3);
			this.tabPage2.Controls.Add(this.listView2);
			this.tabPage2.Name = "tabPage2";
			this.tabPage3.Controls.Add(this.button2);
			this.tabPage3.Controls.Add(this.button1);
			this.tabPage3.Controls.Add(this.label1);
			this.tabPage3.Name = "tabPage3";
			this.listView1.Dock = DockStyle.Fill;
			this.listView1.Name = "listView1";
			this.listView1.View = View.List;
			this.listView2.Dock = DockStyle.Top;
			this.listView2.FullRowSelect = true;
			this.listView2.Name = "listView2";
			this.listView2.Size = new Size(300, 180);
			this.listView2.View = View.Details;
			this.listView2.Columns.Add("", 60);
			this.listView2.Columns.Add("", 200);
			this.listView3.Dock = DockStyle.Fill;
			this.listView3.FullRowSelect = true;
			this.listView3.Name = "listView3";
			this.listView3.View = View.Details;
			this.listView3.Columns.Add("", 50);
			this.listView3.Columns.Add("", 90);
			this.listView3.Columns.Add("", 80);
			this.listView3.Columns.Add("", 70);
			this.label1.Location = new Point(10, 12);
			this.label1.Name = "label1";
			this.label1.Size = new Size(270, 60);
			this.button1.Location = new Point(10, 80);
			this.button1.Name = "button1";
			this.button1.Size = new Size(200, 34);
			this.button1.Click += this.button1_Click;
			this.button2.Location = new Point(10, 124);
			this.button2.Name = "button2";
			this.button2.Size = new Size(200, 34);
			this.button2.Click += this.button2_Click;
			base.ClientSize = new Size(300, 600);
			base.Controls.Add(this.tabControl1);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "Libraries";
			base.ShowIcon = false;
			base.StartPosition = FormStartPosition.Manual;
			this.tabControl1.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Relabels the window in the current language.
		/// </summary>
		public void ApplyLanguage()
		{
			this.Text = Localizer.SelectLocalized("Library", "库", "庫", "라이브러리");
			this.tabPage1.Text = Localizer.SelectLocalized("Pictures", "图像库", "圖像庫", "그림 갤러리");
			this.tabPage2.Text = Localizer.SelectLocalized("Results", "测量结果", "測量結果", "측정 결과");
			this.tabPage3.Text = Localizer.SelectLocalized("Calibration", "标定", "標定", "켈리브레이션");
			string number = Localizer.SelectLocalized("No.", "序号", "序號", "번호");
			this.listView2.Columns[0].Text = number;
			this.listView2.Columns[1].Text = Localizer.SelectLocalized("Type", "类型", "類型", "유형");
			this.listView3.Columns[0].Text = number;
			this.listView3.Columns[1].Text = Localizer.SelectLocalized("Item", "项目", "項目", "항목");
			this.listView3.Columns[2].Text = Localizer.SelectLocalized("Value", "数值", "數值", "값");
			this.listView3.Columns[3].Text = Localizer.SelectLocalized("Pixels", "像素", "像素", "픽셀");
			this.button1.Text = Localizer.SelectLocalized("Simple Calibration", "简单标定", "簡單標定", "간단 켈리브레이션");
			this.button2.Text = Localizer.SelectLocalized("Auto Calibration", "自动标定", "自動標定", "자동 켈리브레이션");
			// Relabelling also rewrites the calibration line, so its pixel word follows the
			// current language.
			this.ShowCalibration();
		}

		/// <summary>
		/// Lists the files of the picture folder.
		/// </summary>
		public void LoadPictureList()
		{
			// A missing folder leaves the list empty, and clearing first means a reload never
			// duplicates names.
			string folder = Application.StartupPath + @"\CapPicture";
			this.listView1.Items.Clear();
			if (Directory.Exists(folder))
			{
				// Directory.GetFiles gives no guaranteed order, so the names appear in whatever
				// order the file system returns.
				foreach (string file in Directory.GetFiles(folder))
				{
					this.listView1.Items.Add(Path.GetFileName(file));
				}
			}
		}

		/// <summary>
		/// Relabels the window and reloads the picture list.
		/// </summary>
		public void RefreshWindow()
		{
			this.ApplyLanguage();
			this.LoadPictureList();
		}

		private void ShowCalibration()
		{
			// With RealLength 1 and PixelLength 100 this reads "1 <unit> = 100 <pixel word>".
			this.label1.Text = string.Format("{0} {1} = {2} {3}", CalibrateAdd.RealLength, CalibrateAdd.Unit, CalibrateAdd.PixelLength, Localizer.Translate("像素(pix)"));
		}

		private void button1_Click(object sender, EventArgs e)
		{
			DrawingSettings.MainForm.ShowSimpleCalibration();
			// The label is rewritten right after ShowSimpleCalibration returns.
			this.ShowCalibration();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			DrawingSettings.MainForm.ShowAutoCalibration();
		}
	}
}
