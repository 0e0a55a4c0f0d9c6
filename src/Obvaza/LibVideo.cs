/*
 * An always-on-top form with a docked list view that records its own layout and activation in
 * FormLayoutRegistry under its Name, "LibVideo". Moving or resizing saves location, size and
 * offset unless SuppressLayoutSave is set. Showing places it last in the z-order. Activating moves
 * it to slot 0 and renumbers the others.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.VisualBasic;

namespace Obvaza
{
	public class LibVideo : System.Windows.Forms.Form
	{
		
		//Windows 窗体设计器所必需的
		private System.Windows.Forms.ListView listView1;
		
		//注意: 以下过程是 Windows 窗体设计器所必需的
		//可以使用 Windows 窗体设计器修改此过程。
		//不要使用代码编辑器修改它。
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Obvaza.LibVideo));
            this.listView1 = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Margin = new System.Windows.Forms.Padding(4);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(363, 600);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // LibVideo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 600);
            this.Controls.Add(this.listView1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(2000, 2000);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibVideo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "视频库";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.LibVideo_Activated);
            this.Deactivate += new System.EventHandler(this.LibVideo_Deactivate);
            this.Shown += new System.EventHandler(this.LibVideo_Shown);
            this.LocationChanged += new System.EventHandler(this.LibVideo_LocationChanged);
            this.SizeChanged += new System.EventHandler(this.LibVideo_SizeChanged);
            this.ResumeLayout(false);

        }
		public LibVideo()
		{
			//该调用是 Windows 窗体设计器所必需的。
			InitializeComponent();
		}

		private void LibVideo_Deactivate(System.Object sender, System.EventArgs e)
		{
            // 0 marks the form inactive; LibVideo_Activated sets it back to 1.
            FormLayoutRegistry.ActiveByForm[this.Name] = 0;
		}

		private void LibVideo_LocationChanged(System.Object sender, System.EventArgs e)
		{
            if (!FormLayoutRegistry.SuppressLayoutSave)
            {
                this.SaveLayout();
            }
		}

		private void LibVideo_Shown(object sender, System.EventArgs e)
		{
            // Uses Count before insertion, so a new entry lands after all existing ones; with A→0
            // and B→1 present, this form gets 2.
            FormLayoutRegistry.ZOrderByForm[this.Name] = FormLayoutRegistry.ZOrderByForm.Count;
			SaveLayout();
		}

		private void LibVideo_SizeChanged(object sender, System.EventArgs e)
		{
            if (!FormLayoutRegistry.SuppressLayoutSave)
            {
                this.SaveLayout();
            }
		}

		public void SaveLayout()
		{
            // Size is stored as a Point (Width, Height) because RecalculateOffsets casts
            // SizeByForm values to Point.
            FormLayoutRegistry.LocationByForm[this.Name] = new Point(this.Left, this.Top);
            FormLayoutRegistry.SizeByForm[this.Name] = new Point(this.Width, this.Height);
			FormLayoutRegistry.RecalculateOffsets(Name);
		}

        private void LibVideo_Activated(object sender, EventArgs e)
        {
            FormLayoutRegistry.ActiveByForm[this.Name] = 1;
            if (FormLayoutRegistry.SuppressActivationOrder)
            {
            }
            else
            {
                int i;
                i = 0;
                while ((i < FormLayoutRegistry.ZOrderByForm.Count))
                {
                    // Shifts every entry back by one so that slot 0 is free for this form.
                    FormLayoutRegistry.ZOrderByForm[FormLayoutRegistry.ZOrderByForm.GetKey(i)] = Convert.ToInt32(FormLayoutRegistry.ZOrderByForm.GetByIndex(i)) + 1;
                    i = i + 1;
                };
                FormLayoutRegistry.ZOrderByForm[this.Name] = 0;
                int j = 0;
                int previous = 0;
                // Renumbers the others to 1..Count-1 in their previous relative order. Each pass
                // picks the smallest value above the previous pick and gives it _i. Example: A0,
                // B1, C2 with C activated becomes A1, B2, C3, then C0, then A1 and B2.
                for (int _i = 1; _i < FormLayoutRegistry.ZOrderByForm.Count; _i++)
                {
                    // 999 is the search ceiling. Entries that share the picked value all receive
                    // the same _i.
                    j = 999;
                    i = 0;
                    while ((i < FormLayoutRegistry.ZOrderByForm.Count))
                    {
                        int tempint = Convert.ToInt32(FormLayoutRegistry.ZOrderByForm.GetByIndex(i));
                        if ((tempint > 0
                                    && (tempint < j
                                    && (tempint > previous))))
                        {
                            j = tempint;
                        };
                        i = i + 1;
                    };
                    previous = j;
                    i = 0;
                    while ((i < FormLayoutRegistry.ZOrderByForm.Count))
                    {
                        if ((Convert.ToInt32(FormLayoutRegistry.ZOrderByForm.GetByIndex(i)) == j))
                        {
                            FormLayoutRegistry.ZOrderByForm[FormLayoutRegistry.ZOrderByForm.GetKey(i)] = _i;
                        };
                        i = i + 1;
                    };
                };
            }
        }
    }
}
