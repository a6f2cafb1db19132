/*
 * Starts the Windows Forms application: enables visual styles, routes unhandled UI-thread
 * exceptions to an error dialog, triggers Glob's static setup, and then runs MainForm.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace BobBuilder
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Covers only exceptions thrown on the UI message loop.
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

			// Init inter-dependent static references
			Glob.Init();

			Application.Run(new MainForm());
		}
		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			DlgException dlg = new DlgException(e.Exception);
			dlg.TextMessage = "Unhandled exception.";
			dlg.ShowDialog();
		}
	}
}
