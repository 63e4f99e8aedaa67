/*
 * Creates a 640×480 main window filled by one TabControl. It installs the example provider on that
 * control before the first document form is created, because a form without a provider cannot
 * open. It then runs the message loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Nemesis.UI.Example
{
	/// <summary>
	/// Главное окно примера: вкладки, в которых открываются формы библиотеки.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();

			Form mainWindow = new Form();
			mainWindow.Text = "Nemesis.UI";
			mainWindow.Size = new Size(640, 480);
			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			mainWindow.Controls.Add(tabs);

			UIManager.UIProvider = new ExampleUIProvider(tabs);
			new ExampleDocumentForm().Open();

			Application.Run(mainWindow);
		}
	}
}
