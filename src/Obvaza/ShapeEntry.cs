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
			this.string_0 = in_type;
			this.object_0 = in_shape;
		}

		public string string_0;

		public object object_0;

		public Label label_0;

		public Graphics Graphics_0;

		/// <summary>
		/// Creates the measurement label in the back colour, the same font as the drag preview.
		/// </summary>
		public void method_0()
		{
			this.label_0 = new Label();
			this.label_0.AutoSize = true;
			this.label_0.BackColor = Color.Transparent;
			this.label_0.ForeColor = DrawingSettings.BackColor;
			this.label_0.Font = new Font("Arial", 12f, FontStyle.Bold);
		}
	}
}
