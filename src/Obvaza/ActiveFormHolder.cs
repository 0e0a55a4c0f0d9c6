using System.Windows.Forms;

namespace Obvaza
{
	internal class ActiveFormHolder
	{
		/// <summary>
		/// The child window activated last.
		/// </summary>
		public static Form ActiveForm;
	}
}
