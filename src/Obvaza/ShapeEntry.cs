using System.Drawing;
using System.Windows.Forms;

namespace Obvaza
{
	/// <summary>
	/// One shape of a document: its tool name, the shape object and the label that shows its
	/// measurement on the picture box.
	/// </summary>
	internal class ShapeEntry
	{
		public ShapeEntry(string in_type, object in_shape)
		{
			this.Type = in_type;
			this.Shape = in_shape;
		}

		public string Type;

		public object Shape;

		public Label MeasureLabel;

		public Graphics ImageGraphics;

		/// <summary>
		/// Creates the measurement label in the back colour, the same font as the drag preview.
		/// </summary>
		public void CreateLabel()
		{
			this.MeasureLabel = new Label();
			this.MeasureLabel.AutoSize = true;
			this.MeasureLabel.BackColor = Color.Transparent;
			this.MeasureLabel.ForeColor = DrawingSettings.BackColor;
			this.MeasureLabel.Font = new Font("Arial", 12f, FontStyle.Bold);
		}
	}
}
