using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace BobBuilder
{
	/// <summary>
	/// The main window: the menus, and the docking panel that holds an Editor and a Browser tab for every
	/// open document, editors on the left and previews on the right.
	/// </summary>
	class MainForm : Form
	{
		private DockPanel _DockPanel = new DockPanel();
		private Common.FormPosition _Position;
		/// <summary>
		/// The file last opened or saved, opened again at start when the option is on.
		/// </summary>
		private static Common.Setting s_LastFile = new Common.Setting("LastFile", string.Empty);

		public MainForm()
		{
			Name = "MainForm";
			Text = Application.ProductName;
			ClientSize = new Size(1000, 700);
			_Position = new Common.FormPosition(this);
			_Position.Restore();

			// The panel needs its theme before any content is shown.
			_DockPanel.Theme = new DockPanelTheme.PlainTheme();
			_DockPanel.Dock = DockStyle.Fill;
			_DockPanel.DocumentStyle = DocumentStyle.DockingWindow;
			_DockPanel.ActiveDocumentChanged += new EventHandler(HandleActiveDocumentChanged);
			Controls.Add(_DockPanel);

			MenuStrip menu = new MenuStrip();
			menu.Items.Add(DropDown("&File",
				Item("&New", Keys.Control | Keys.N, delegate { Controller.Execute(this, new Command.New()); }),
				Item("&Open...", Keys.Control | Keys.O, delegate { FileOpen(); }),
				Item("&Save", Keys.Control | Keys.S, delegate { Execute(doc => new Command.Save(doc)); }),
				Item("Save &As...", Keys.None, delegate { Execute(doc => new Command.Save(doc) { Rename = true }); }),
				Item("Save A&ll", Keys.Control | Keys.Shift | Keys.S, delegate { Controller.Execute(this, new Command.SaveAll()); }),
				Item("&Close", Keys.Control | Keys.W, delegate { Execute(doc => new Command.Close(doc)); }),
				Item("Close All", Keys.None, delegate { Controller.Execute(this, new Command.CloseAll()); }),
				Item("E&xit", Keys.None, delegate { Close(); })));
			ToolStripMenuItem undo = Item("&Undo", Keys.Control | Keys.Z, delegate { OnEditor(editor => editor.EditUndo()); });
			ToolStripMenuItem redo = Item("&Redo", Keys.Control | Keys.Y, delegate { OnEditor(editor => editor.EditRedo()); });
			ToolStripMenuItem edit = DropDown("&Edit", undo, redo,
				Item("Cu&t", Keys.None, delegate { OnEditor(editor => editor.EditCut()); }),
				Item("&Copy", Keys.None, delegate { OnEditor(editor => editor.EditCopy()); }),
				Item("&Paste", Keys.None, delegate { OnEditor(editor => editor.EditPaste()); }),
				Item("&Delete", Keys.None, delegate { OnEditor(editor => editor.EditDelete()); }));
			// Undo and Redo are enabled as the active editor's undo stack allows.
			edit.DropDownOpening += delegate
			{
				Editor editor = ActiveEditor;
				undo.Enabled = null != editor && editor.CanEditUndo;
				redo.Enabled = null != editor && editor.CanEditRedo;
			};
			menu.Items.Add(edit);
			menu.Items.Add(DropDown("F&ormat",
				Item("&Bold", Keys.Control | Keys.B, delegate { OnEditor(editor => editor.EditWrap("b")); }),
				Item("&Italic", Keys.Control | Keys.I, delegate { OnEditor(editor => editor.EditWrap("i")); }),
				Item("&Code", Keys.None, delegate { OnEditor(editor => editor.EditWrap("code")); }),
				Item("&Pre", Keys.None, delegate { OnEditor(editor => editor.EditWrap("<pre lang=\"" + Glob.Options.PreLang + "\">", "</pre>")); }),
				Item("&Linkify", Keys.Control | Keys.L, delegate { OnEditor(editor => editor.Linkify()); }),
				Item("Insert &Non-breaking Space", Keys.None, delegate { OnEditor(editor => editor.EditInsert("&nbsp;")); })));
			menu.Items.Add(DropDown("&Window",
				Item("&Split", Keys.None, delegate { OnEditor(editor => editor.WindowSplit()); })));
			menu.Items.Add(DropDown("&Tools",
				Item("&Table of Contents", Keys.None, delegate { Controller.Execute(this, new Command.SetTableOfContents()); }),
				Item("&Refresh", Keys.F5, delegate { Controller.Execute(this, new Command.RefreshAll()); }),
				Item("&Options...", Keys.None, delegate { ToolsOptions(); })));
			MainMenuStrip = menu;
			Controls.Add(menu);

			Controller.ExecuteEvent += new EventHandler<CommandEventArgs>(HandleExecuteEvent);
		}

		private static ToolStripMenuItem DropDown(string text, params ToolStripItem[] items)
		{
			ToolStripMenuItem menu = new ToolStripMenuItem(text);
			menu.DropDownItems.AddRange(items);
			return menu;
		}

		private static ToolStripMenuItem Item(string text, Keys keys, EventHandler click)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
			item.ShortcutKeys = keys;
			return item;
		}

		/// <summary>
		/// Runs a command on the current document; nothing happens when no document is open.
		/// </summary>
		private void Execute(Func<Document, Command.ICommand> command)
		{
			Document document = Controller.CurrentDocument;
			if (null != document) Controller.Execute(this, command(document));
		}

		/// <summary>
		/// The Editor of the current document, whether its editor or its preview is active.
		/// </summary>
		private Editor ActiveEditor
		{
			get
			{
				Document document = Controller.CurrentDocument;
				foreach (IDockContent content in _DockPanel.Contents)
				{
					Editor editor = content as Editor;
					if (null != editor && null != document && editor.Document.Id == document.Id) return editor;
				}
				return null;
			}
		}

		private void OnEditor(Action<Editor> action)
		{
			Editor editor = ActiveEditor;
			if (null != editor) action(editor);
		}

		/// <summary>
		/// An activated Editor brings its document's preview to the front.
		/// </summary>
		private void HandleActiveDocumentChanged(object sender, EventArgs e)
		{
			Editor editor = _DockPanel.ActiveDocument as Editor;
			if (null != editor) Controller.Execute(editor, new Command.SetCurrentDocument(editor.Document));
		}

		private void FileOpen()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "HTML files ( *.html, *.htm )|*.html;*.htm|All Files ( *.* )|*.*";
			if (DialogResult.OK != dlg.ShowDialog(this)) return;
			Controller.Execute(this, new Command.Open(new Document(dlg.FileName)));
		}

		private void ToolsOptions()
		{
			DlgOptions dlg = new DlgOptions();
			dlg.EditorProperties = Glob.EditorProperties;
			dlg.ShowDialog(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string path = s_LastFile.Text;
			if (Glob.Options.OpenLastFileAtLaunch && File.Exists(path)) Controller.Execute(this, new Command.Open(new Document(path)));
		}

		private void HandleExecuteEvent(object sender, CommandEventArgs e)
		{
			switch (e.Command.CommandId)
			{
				case Command.CommandId.GetCurrentDocument:
					ContentBase content = _DockPanel.ActiveDocument as ContentBase;
					if (null != content) e.Command.Document = content.Document;
					break;
				case Command.CommandId.Open:
					// A file that could not be read gets no tabs.
					if (null != e.Command.Exception) break;
					ShowDocument(e.Command.Document);
					if (!string.IsNullOrEmpty(e.Command.Document.Filepath)) s_LastFile.Set(e.Command.Document.Filepath);
					break;
				case Command.CommandId.Save:
					s_LastFile.Set(e.Command.Document.Filepath);
					break;
			}
		}

		/// <summary>
		/// Editors share one pane and previews another, so a preview brought to the front never hides
		/// its editor. With the option on and a second screen, the previews float on that screen.
		/// </summary>
		private void ShowDocument(Document document)
		{
			Editor editor = new Editor(document);
			Browser browser = new Browser(document);
			Screen second = Glob.Options.OpenBrowserOnSecondMonitor ? Array.Find(Screen.AllScreens, screen => !screen.Primary) : null;
			DockPane editors = PaneOf<Editor>(DockState.Document);
			DockPane browsers = PaneOf<Browser>(null == second ? DockState.Document : DockState.Float);

			if (null != editors) editor.Show(editors, null);
			else editor.Show(_DockPanel, DockState.Document);

			if (null != browsers) browser.Show(browsers, null);
			else if (null != second) browser.Show(_DockPanel, second.WorkingArea);
			else browser.Show(editor.Pane, DockAlignment.Right, 0.5);

			editor.Activate();
		}

		private DockPane PaneOf<T>(DockState state) where T : ContentBase
		{
			foreach (IDockContent content in _DockPanel.Contents)
			{
				if (content is T && content.DockHandler.DockState == state) return content.DockHandler.Pane;
			}
			return null;
		}

		/// <summary>
		/// Every document is closed first; a cancel keeps the window open.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			Command.CloseAll closeAll = new Command.CloseAll();
			Controller.Execute(this, closeAll);
			e.Cancel = closeAll.Cancel;
			base.OnFormClosing(e);
			if (!e.Cancel) _Position.Save();
		}

		protected override void Dispose(bool disposing)
		{
			Controller.ExecuteEvent -= new EventHandler<CommandEventArgs>(HandleExecuteEvent);
			base.Dispose(disposing);
		}
	}
}
