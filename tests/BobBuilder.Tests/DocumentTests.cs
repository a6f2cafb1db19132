/*
 * Drives the program's main window through the Window helper, sending commands with
 * Controller.Execute and then checking the dock panel's editor and preview tabs,
 * Controller.CurrentDocument and the files on disk. Failures go to RecordingController, which
 * stores each exception on the failed command and in its Exceptions list instead of showing a
 * dialog. Work that finishes later in the message loop, such as typing or closing a tab, is waited
 * for with Window.Pump and a condition. Listeners on the static Controller.ExecuteEvent are
 * removed in finally blocks so later tests don't receive them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BobBuilder.Tests
{
	/// <summary>
	/// Start, New, Open, editing, Save and Close, run through the main window.
	/// </summary>
	public class DocumentTests
	{
		[Fact]
		public void StartShowsTheMainWindowWithNoDocument()
		{
			// The Window constructor clears the recorded exceptions, so the empty list below
			// covers this start only.
			using (Window window = new Window())
			{
				Assert.True(window.Form.Visible);
				Assert.Equal("&File", window.Form.MainMenuStrip.Items[0].Text);
				// CurrentDocument is static, so it is null here only if earlier tests' windows
				// closed their documents when disposed.
				Assert.Null(Controller.CurrentDocument);
				Assert.Empty(window.Controller.Exceptions);
			}
		}

		[Fact]
		public void NewOpensAnEditorAndAPreviewWithTheSkeleton()
		{
			using (Window window = new Window())
			{
				Controller.Execute(window.Form, new Command.New());
				Document document = Controller.CurrentDocument;
				Assert.StartsWith("<html>", document.Text);
				Assert.Equal(document.Name, window.Editors.Single().TabText);
				Assert.Equal(document.Id, window.Browsers.Single().Document.Id);
				// The editor and its preview must sit in different dock panes.
				Assert.NotSame(window.Editors[0].Pane, window.Browsers[0].Pane);
			}
		}

		[Fact]
		public void OpenReadsTheFile()
		{
			// TempFile writes the text to a new file with a GUID name, so tests never share a
			// file.
			string path = Window.TempFile("<p>opened</p>");
			using (Window window = new Window())
			{
				Controller.Execute(window.Form, new Command.Open(new Document(path)));
				Assert.Equal("<p>opened</p>", Window.EditorControl(window.Editors.Single()).Text);
				Assert.Equal(path, Controller.CurrentDocument.Filepath);
				Assert.Single(window.Browsers);
			}
		}

		[Fact]
		public void OpenOfAnUnreadableFileReportsAndOpensNoTab()
		{
			using (Window window = new Window())
			{
				// Execute returns the command it ran, and RecordingController has set that
				// command's Exception.
				Command.ICommand open = Controller.Execute(window.Form, new Command.Open(new Document("/no/such/file.html")));
				// IsAssignableFrom accepts any IOException subtype, such as a missing-directory or
				// missing-file error.
				Assert.IsAssignableFrom<IOException>(open.Exception);
				Assert.Single(window.Controller.Exceptions);
				Assert.Empty(window.Editors);
				Assert.Empty(window.Browsers);
			}
		}

		[Fact]
		public void TypingChangesTheDocumentMarksTheTabAndReachesThePreview()
		{
			string path = Window.TempFile("<p></p>");
			using (Window window = new Window())
			{
				Controller.Execute(window.Form, new Command.Open(new Document(path)));
				Editor editor = window.Editors.Single();
				Command.TextChanged changed = null;
				// Keeps the TextChanged command that the editor sends, so the test can check which
				// document it carried.
				EventHandler<CommandEventArgs> listener = (sender, e) => { if (e.Command is Command.TextChanged) changed = (Command.TextChanged)e.Command; };
				Controller.ExecuteEvent += listener;
				try
				{
					Window.EditorControl(editor).ActiveTextArea.AppendText("typed");
					// Pump returns false if five seconds pass without a TextChanged command, and
					// the assert then fails.
					Assert.True(Window.Pump(() => changed != null));
				}
				finally
				{
					Controller.ExecuteEvent -= listener;
				}
				Assert.Equal("<p></p>typed", editor.Document.Text);
				Assert.Same(editor.Document, changed.Document);
				// The " *" suffix marks an unsaved change. The Save below removes it again.
				Assert.Equal(Path.GetFileName(path) + " *", editor.TabText);

				Controller.Execute(window.Form, new Command.Save(editor.Document));
				Assert.Equal("<p></p>typed", File.ReadAllText(path));
				Assert.Equal(Path.GetFileName(path), editor.TabText);
			}
		}

		[Fact]
		public void SaveAllWritesEveryDocument()
		{
			string first = Window.TempFile("1"), second = Window.TempFile("2");
			using (Window window = new Window())
			{
				Controller.Execute(window.Form, new Command.Open(new Document(first)));
				Controller.Execute(window.Form, new Command.Open(new Document(second)));
				// Appends to Document.Text directly, without the editor control, so every document
				// has unsaved changes.
				foreach (Editor editor in window.Editors) editor.Document.Text += "x";
				Controller.Execute(window.Form, new Command.SaveAll());
				Assert.Equal("1x", File.ReadAllText(first));
				Assert.Equal("2x", File.ReadAllText(second));
				Assert.DoesNotContain(window.Editors, editor => editor.Document.HasChanged);
			}
		}

		[Fact]
		public void CloseRemovesBothTabsUnlessAListenerCancels()
		{
			using (Window window = new Window())
			{
				Controller.Execute(window.Form, new Command.New());
				Document document = Controller.CurrentDocument;
				// Setting Cancel on any CanClose command makes every close fail, both the Close
				// command and closing the form.
				EventHandler<CommandEventArgs> veto = (sender, e) => { if (e.Command is Command.CanClose) ((Command.CanClose)e.Command).Cancel = true; };
				Controller.ExecuteEvent += veto;
				try
				{
					Assert.True(((Command.Close)Controller.Execute(window.Form, new Command.Close(document))).Cancel);
					// Closing the form also goes through CanClose, so the veto keeps the form
					// visible.
					window.Form.Close();
					Window.Pump();
					Assert.True(window.Form.Visible);
					Assert.Single(window.Editors);
				}
				finally
				{
					Controller.ExecuteEvent -= veto;
				}
				// Yes to saving a never-saved document, then a cancelled Save As: it stays open; No drops it.
				document.Text += "changed";
				// Answer clicks Yes in the save prompt. A never-saved document then opens a Save
				// As dialog, where Answer clicks Cancel, so the close is cancelled.
				Window.Answer("Yes", "Cancel");
				Assert.True(((Command.Close)Controller.Execute(window.Form, new Command.Close(document))).Cancel);
				Assert.Single(window.Editors);
				Window.Answer("No");
				Controller.Execute(window.Form, new Command.Close(document));
				Window.Pump();
				Assert.Empty(window.Editors);
				Assert.Empty(window.Browsers);
			}
		}

		[Fact]
		public void ClosingATabClosesTheDocument()
		{
			using (Window window = new Window())
			{
				Controller.Execute(window.Form, new Command.New());
				Controller.Execute(window.Form, new Command.New());
				// Closing the tab itself must close the document and its preview. This happens in
				// the message loop, so the test pumps until one editor is left.
				window.Editors[0].Close();
				Assert.True(Window.Pump(() => window.Editors.Count == 1));
				Assert.Single(window.Browsers);
				Controller.Execute(window.Form, new Command.CloseAll());
				Assert.True(Window.Pump(() => window.Editors.Count == 0 && window.Browsers.Count == 0));
			}
		}
	}
}
