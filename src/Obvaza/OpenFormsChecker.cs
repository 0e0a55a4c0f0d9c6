/*
 * IsLibrariesOpen scans the application's open forms and reports whether any form's type name
 * contains ".Libraries" after its first character.
 */
using System;
using System.Windows.Forms;

namespace Obvaza
{
	internal class OpenFormsChecker
	{
		public static Libraries LibrariesInstance;

		public static void ResetState()
		{
		}

		public static bool IsLibrariesOpen()
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form.GetType().ToString().IndexOf(".Libraries") > 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
