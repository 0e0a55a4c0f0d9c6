/*
 * A window that shows one named image file and hands its painting and mouse events to an
 * AnnotationCanvas. The file-name constructor creates the canvas and registers it in
 * DocumentCache.CanvasesByName under that name. Activation records this window and its name as
 * current, and closing removes the name from DocumentCache.PicturesByPath and clears the canvas's
 * image references. The parameterless constructor leaves Canvas null, so painting draws nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obvaza
{
    public class Picture : Form
    {
        public Picture()
        {
            this.FileName = "";
            this.InitializeComponent();
        }

        public Picture(string in_fileName)
        {
            this.FileName = "";
            this.InitializeComponent();
            this.FileName = in_fileName;
            // The canvas is keyed by the same string as FileName, which Activated later publishes
            // as DocumentCache.CurrentName.
            this.Canvas = new AnnotationCanvas(in_fileName);
            DocumentCache.CanvasesByName[in_fileName] = this.Canvas;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Picture));
            this.panel2 = new Panel();
            this.pictureBox1 = new PictureBox();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.panel2.BackColor = Color.White;
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Location = new Point(0, 0);
            this.panel2.Margin = new Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(381, 232);
            this.panel2.TabIndex = 1;
            this.panel2.Paint += this.panel2_Paint;
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.Cursor = Cursors.Cross;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Margin = new Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(282, 136);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += this.pictureBox1_MouseDown;
            this.pictureBox1.MouseMove += this.pictureBox1_MouseMove;
            this.pictureBox1.MouseUp += this.pictureBox1_MouseUp;

            base.AutoScaleDimensions = new SizeF(9f, 18f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.AutoScroll = true;
            base.AutoSize = true;
            base.ClientSize = new Size(464, 279);
            base.Controls.Add(this.panel2);
            base.DoubleBuffered = true;
            base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            base.Margin = new Padding(4, 4, 4, 4);
            base.Name = "Picture";
            this.Text = "Picture";
            base.Activated += this.Picture_Activated;
            base.FormClosing += this.Picture_FormClosing;
            base.Load += this.Picture_Load;
            base.Shown += this.Picture_Shown;

            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            if (this.Canvas != null)
            {
                // ImagePath is set again from FileName on every paint, just before PaintShapes
                // uses it.
                this.Canvas.ImagePath = this.FileName;
                // The panel and picture box go by ref, so the canvas can reassign these two fields
                // as well as draw on them.
                this.Canvas.PaintShapes(sender, e, ref graphics, ref this.panel2, ref this.pictureBox1);
            }
        }

        private void Picture_Activated(object sender, EventArgs e)
        {
            // Each time this window gains focus it becomes the current form and its file name the
            // current document.
            ActiveFormHolder.ActiveForm = this;
            DocumentCache.CurrentName = this.FileName;
        }

        private void Picture_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Removal is only attempted when the name is present.
            if (DocumentCache.PicturesByPath.Contains(this.FileName))
            {
                DocumentCache.PicturesByPath.Remove(this.FileName);
            }
            // The canvas drops its image references here before this window lets go of it. A
            // window without a canvas, or one already closed, has none to drop.
            bool hasCanvas = this.Canvas != null;
            if (hasCanvas)
            {
                this.Canvas.ImagePath = null;
                this.Canvas.SourceBitmap = null;
                this.Canvas = null;
            }
        }

        private void Picture_Load(object sender, EventArgs e)
        {
            base.AutoSize = true;
            // With AutoSize on, the form is shrunk to 10x10 so its size follows its contents
            // rather than the designer's 464x279 client size.
            base.Width = 10;
            base.Height = 10;
            this.pictureBox1.Top = 0;
            this.pictureBox1.Left = 0;
            this.panel2.Top = 0;
            this.panel2.Left = 0;
        }

        private void Picture_Shown(object sender, EventArgs e)
        {
            if (this.FileName != "")
            {
                // The title keeps only the text after the last backslash; with no backslash
                // LastIndexOf gives -1 and the whole name is used.
                string text = this.FileName.Substring(this.FileName.LastIndexOf("\\") + 1);
                this.Text = text;
            }
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // Each mouse event goes to the canvas with the panel and picture box by ref, as in
            // Paint.
            this.Canvas.HandleMouseDown(sender, e, ref this.panel2, ref this.pictureBox1);
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // A new Graphics is made on every move, so drawing goes straight onto the picture box
            // outside Paint; it is released after the move is handled.
            Graphics graphics = this.pictureBox1.CreateGraphics();
            this.Canvas.HandleMouseMove(sender, e, ref graphics, ref this.panel2, ref this.pictureBox1);
            graphics.Dispose();
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            this.Canvas.HandleMouseUp(sender, e, ref this.panel2, ref this.pictureBox1);
        }

        private AnnotationCanvas Canvas;

        public Panel panel2;

        public PictureBox pictureBox1;

        public string FileName;
    }
}
