using System.Collections;

namespace Obvaza
{
	/// <summary>
	/// Registry of the open documents. The camera's frozen frame is the document named "Camera".
	/// </summary>
	internal class DocumentCache
	{
		/// <summary>
		/// File path to its Picture window.
		/// </summary>
		public static SortedList PicturesByPath = new SortedList();

		/// <summary>
		/// Document name to its DrawingSettings.
		/// </summary>
		public static SortedList SettingsByName = new SortedList();

		/// <summary>
		/// Document name to its AnnotationCanvas.
		/// </summary>
		public static SortedList CanvasesByName = new SortedList();

		/// <summary>
		/// Name of the current document, set when its window is activated.
		/// </summary>
		public static string CurrentName = "";

		/// <summary>
		/// Shape count of the current document when its lists were last rebuilt.
		/// </summary>
		public static int ListedShapeCount = 0;
	}
}
