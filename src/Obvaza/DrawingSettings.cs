using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvaza
{
	/// <summary>
	/// Drawing state. The static fields are shared by every window: the main form, the colours,
	/// pens, brush, font and tool picked in Form1, the pending shape and the report text. An
	/// instance belongs to one document and holds its shapes and label counters.
	/// </summary>
	internal class DrawingSettings
	{
		public static Form1 form1_0;

		public static Camera_AutoCalibrate camera_AutoCalibrate_0;

		/// <summary>
		/// Front and back colours start as the designer's red colour boxes.
		/// </summary>
		public static Color color_0 = Color.Red;

		public static Color color_1 = Color.Red;

		public static Brush brush_0 = new SolidBrush(Color.Red);

		/// <summary>
		/// Width 2 and a solid line, the buttons penw2 and ps01 that carry the selected border.
		/// </summary>
		public static int int_0 = 2;

		public static DashStyle dashStyle_0 = DashStyle.Solid;

		/// <summary>
		/// The front pen draws the shapes; the back pen draws helper lines, crosses and label frames.
		/// </summary>
		public static Pen pen_0 = new Pen(Color.Red, 2f);

		public static Pen pen_1 = new Pen(Color.Red, 1f);

		public static Font font_0 = new Font("Arial", 12f, FontStyle.Regular);

		/// <summary>
		/// The current tool and the one picked before it.
		/// </summary>
		public static string string_1 = "";

		public static string string_2 = "";

		/// <summary>
		/// Report text: tab-separated rows, a blank line before each block, read by every export.
		/// </summary>
		public static string string_3 = "";

		/// <summary>
		/// The shape being built over several clicks, or null.
		/// </summary>
		public static ShapeEntry class1_0;

		public string string_0 = "";

		public ArrayList arrayList_0 = new ArrayList();

		/// <summary>
		/// Last numbers given to circle, square and rhombus labels in this document.
		/// </summary>
		public int int_1;

		public int int_2;

		public int int_3;
	}
}
