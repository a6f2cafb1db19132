using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

// WinForms objects made on several threads crash Mono's test host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BobBuilder.Tests
{
	/// <summary>
	/// Installed as the Controller's instance: records failures instead of showing a dialog.
	/// </summary>
	internal class RecordingController : Controller
	{
		public static readonly RecordingController Current = Install();
		public readonly List<Exception> Exceptions = new List<Exception>();

		private static RecordingController Install()
		{
			Glob.Init();
			RecordingController controller = new RecordingController();
			Instance = controller;
			return controller;
		}

		protected override void HandleExceptionCore(Command.ICommand command, Exception x, string message)
		{
			command.Exception = x;
			Exceptions.Add(x);
		}
	}

	/// <summary>
	/// The main window as the program shows it, with the Controller recording failures.
	/// </summary>
	internal sealed class Window : IDisposable
	{
		public readonly MainForm Form = new MainForm();
		public readonly RecordingController Controller = RecordingController.Current;

		public Window()
		{
			Controller.Exceptions.Clear();
			Form.Show();
			Pump();
		}

		public DockPanel DockPanel { get { return Form.Controls.OfType<DockPanel>().Single(); } }
		public List<Editor> Editors { get { return DockPanel.Contents.OfType<Editor>().ToList(); } }
		public List<Browser> Browsers { get { return DockPanel.Contents.OfType<Browser>().ToList(); } }

		/// <summary>
		/// A new file in the temp folder holding the text.
		/// </summary>
		public static string TempFile(string text)
		{
			string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".html");
			System.IO.File.WriteAllText(path, text);
			return path;
		}

		public static EditorControl EditorControl(Editor editor) { return editor.Controls.OfType<EditorControl>().Single(); }

		public ToolStripMenuItem MenuItem(string menu, string item)
		{
			ToolStripMenuItem dropDown = Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == menu);
			dropDown.ShowDropDown();
			dropDown.HideDropDown();
			return dropDown.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == item);
		}

		public void Click(string menu, string item)
		{
			MenuItem(menu, item).PerformClick();
			Pump();
		}

		/// <summary>
		/// Runs the message loop until the condition holds, five seconds at most.
		/// </summary>
		public static bool Pump(Func<bool> until = null)
		{
			DateTime end = DateTime.Now.AddSeconds(until == null ? 0.2 : 5);
			do
			{
				Application.DoEvents();
				if (until != null && until()) return true;
				Thread.Sleep(10);
			}
			while (DateTime.Now < end);
			return until == null;
		}

		/// <summary>
		/// Clicks the named buttons in order, one in each modal dialog that comes up from now on.
		/// </summary>
		public static void Answer(params string[] buttons)
		{
			Queue<string> answers = new Queue<string>(buttons);
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += delegate
			{
				Button button = Application.OpenForms.Cast<Form>().Where(form => form.Modal).SelectMany(Controls)
					.OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "") == answers.Peek());
				if (button == null) return;
				answers.Dequeue();
				if (answers.Count == 0) timer.Dispose();
				button.PerformClick();
			};
			timer.Start();
		}

		private static IEnumerable<Control> Controls(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child)));
		}

		/// <summary>
		/// Changes are dropped, so closing asks nothing.
		/// </summary>
		public void Dispose()
		{
			foreach (Editor editor in Editors) editor.Document.Text = editor.Document.OriginalText = EditorControl(editor).Text;
			BobBuilder.Controller.Execute(Form, new Command.CloseAll());
			Form.Dispose();
			Pump();
		}
	}
}
