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
		public static Form1 MainForm;

		public static Camera_AutoCalibrate AutoCalibrateWindow;

		/// <summary>
		/// Front and back colours start as the designer's red colour boxes.
		/// </summary>
		public static Color FrontColor = Color.Red;

		public static Color BackColor = Color.Red;

		public static Brush FrontBrush = new SolidBrush(Color.Red);

		/// <summary>
		/// Width 2 and a solid line, the buttons penw2 and ps01 that carry the selected border.
		/// </summary>
		public static int PenWidth = 2;

		public static DashStyle PenDashStyle = DashStyle.Solid;

		/// <summary>
		/// The front pen draws the shapes; the back pen draws helper lines, crosses and label frames.
		/// </summary>
		public static Pen FrontPen = new Pen(Color.Red, 2f);

		public static Pen BackPen = new Pen(Color.Red, 1f);

		public static Font TextFont = new Font("Arial", 12f, FontStyle.Regular);

		/// <summary>
		/// The current tool and the one picked before it.
		/// </summary>
		public static string CurrentTool = "";

		public static string PreviousTool = "";

		/// <summary>
		/// Report text: tab-separated rows, a blank line before each block, read by every export.
		/// </summary>
		public static string ReportText = "";

		/// <summary>
		/// The shape being built over several clicks, or null.
		/// </summary>
		public static ShapeEntry PendingShape;

		public string DocumentName = "";

		public ArrayList Shapes = new ArrayList();

		/// <summary>
		/// Last numbers given to circle, square and rhombus labels in this document.
		/// </summary>
		public int LastCircleNumber;

		public int LastSquareNumber;

		public int LastRhombusNumber;
	}
}
