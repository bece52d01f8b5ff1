// Stand-in for the Windows Phone device plugin: its dialog is answered at once with the first
// (OK) button.
using System;

namespace WinPlugin
{
	public static class BaseFunctions
	{
		public enum DialogResult
		{
			OK,
			Cancel
		}

		public static void dialog(string message, string title, string okButtonText, string cancelButtonText, Action<DialogResult> onClose)
		{
			if (onClose != null)
			{
				onClose(DialogResult.OK);
			}
		}
	}
}
