/*
 * Routes page, tool-form and message-box requests through one IUIProvider stored in a static
 * property, which must be set before any method is called, since each call uses it directly.
 * ClosePage closes a page's DocumentForm parent itself and hands other pages to the provider. The
 * shorter ShowMessage overloads fill omitted arguments with an empty caption, an OK button, no
 * icon and the first default button.
 */
using System;
using System.Windows.Forms;

using Nemesis.UI.Controls;
using Nemesis.UI.Forms;

namespace Nemesis.UI
{
	public static class UIManager
	{
		private static IUIProvider uiProvider;
		public static IUIProvider UIProvider
		{
			get { return uiProvider; }
			set { uiProvider = value; }
		}

		[Obsolete("Наследуйте класс Nemesis.UI.Controls.DocumentForm и используйте его метод Open().")]
		public static void StartNewPage(Control page, String title)
		{
			UIProvider.StartNewPage(page, title);
		}

		[Obsolete("Наследуйте класс Nemesis.UI.Controls.DocumentForm и используйте его метод Close().")]
		public static void ClosePage(Control page)
		{
			// A page nested deeper inside a DocumentForm, or with no parent, is not matched here
			// and goes to the provider.
			DocumentForm documentForm = page.Parent as DocumentForm;
			if (documentForm != null)
			{
				documentForm.Close();
			}
			else
			{
				UIProvider.ClosePage(page);
			}
		}

		public static void ShowToolForm(Type toolFormType)
		{
			UIProvider.ShowToolForm(toolFormType);
		}

		public static DialogResult ShowMessage(String message)
		{
			return UIProvider.ShowMessage(message, "", MessageBoxButtons.OK,
				MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult ShowMessage(String message, string caption)
		{
			return UIProvider.ShowMessage(message, caption, MessageBoxButtons.OK,
				MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult ShowMessage(String message, string caption, MessageBoxButtons buttons)
		{
			return UIProvider.ShowMessage(message, caption, buttons,
				MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult ShowMessage(String message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return UIProvider.ShowMessage(message, caption, buttons,
				icon, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Every other ShowMessage overload passes its defaults through to the same provider call
		/// made here.
		/// </summary>
		public static DialogResult ShowMessage(String message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return UIProvider.ShowMessage(message, caption, buttons, icon, defaultButton);
		}
	}
}
