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
		public static SortedList sortedList_0 = new SortedList();

		/// <summary>
		/// Document name to its DrawingSettings.
		/// </summary>
		public static SortedList sortedList_1 = new SortedList();

		/// <summary>
		/// Document name to its AnnotationCanvas.
		/// </summary>
		public static SortedList sortedList_2 = new SortedList();

		/// <summary>
		/// Name of the current document, set when its window is activated.
		/// </summary>
		public static string string_0 = "";

		/// <summary>
		/// Shape count of the current document when its lists were last rebuilt.
		/// </summary>
		public static int int_0 = 0;
	}
}
