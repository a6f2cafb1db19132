// Stand-in for the ICSharpCode.TextEditor library (not served here): an editor control whose views are
// text boxes over one shared document, with only the members BobBuilder calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
	public class TextEditorControl : UserControl
	{
		readonly TextDocument _Document = new TextDocument();
		readonly List<TextArea> _Areas = new List<TextArea>();
		readonly Splitter _Splitter = new Splitter { Dock = DockStyle.Top };
		DefaultTextEditorProperties _Properties = new DefaultTextEditorProperties();

		public TextEditorControl()
		{
			AddArea().Dock = DockStyle.Fill;
		}

		public TextDocument Document { get { return _Document; } }

		/// <summary>
		/// The view that last had the focus.
		/// </summary>
		public TextArea ActiveTextArea { get; private set; }

		public bool ShowEOLMarkers { get; set; }
		public bool ShowSpaces { get; set; }
		public bool ShowTabs { get; set; }
		public bool ShowVRuler { get; set; }

		public override string Text
		{
			get { return _Document.TextContent; }
			set { _Document.TextContent = value; }
		}

		public DefaultTextEditorProperties TextEditorProperties
		{
			get { return _Properties; }
			set
			{
				_Properties = value;
				foreach (TextArea area in _Areas) area.Font = value.Font;
				PerformLayout();
			}
		}

		public void Undo() { _Document.UndoStack.Undo(); }
		public void Redo() { _Document.UndoStack.Redo(); }

		/// <summary>
		/// Shows a second view of the same text above the first; called again, goes back to one view.
		/// </summary>
		public void Split()
		{
			if (_Areas.Count > 1)
			{
				TextArea second = _Areas[1];
				_Areas.Remove(second);
				Controls.Remove(_Splitter);
				second.Dispose();
				ActiveTextArea = _Areas[0];
				return;
			}
			Controls.Add(_Splitter);
			TextArea area = AddArea();
			area.Dock = DockStyle.Top;
			area.Height = Height / 2;
		}

		TextArea AddArea()
		{
			TextArea area = new TextArea(_Document);
			area.Font = _Properties.Font;
			area.Enter += delegate { ActiveTextArea = area; };
			_Areas.Add(area);
			Controls.Add(area);
			if (ActiveTextArea == null) ActiveTextArea = area;
			return area;
		}
	}

	/// <summary>
	/// One view of the document: typing becomes an edit of the document, and every edit of the document
	/// is shown.
	/// </summary>
	public class TextArea : TextBox
	{
		int _Updating;
		bool _Showing;

		public TextArea(TextDocument document)
		{
			Document = document;
			Caret = new Caret(this);
			Multiline = true;
			AcceptsReturn = true;
			AcceptsTab = true;
			WordWrap = false;
			HideSelection = false;
			ScrollBars = ScrollBars.Both;
			Document.Changed += HandleDocumentChanged;
			ShowDocument();
		}

		public TextDocument Document { get; private set; }
		public Caret Caret { get; private set; }

		public void BeginUpdate() { _Updating++; }
		public void EndUpdate() { if (--_Updating == 0) ShowDocument(); }

		void HandleDocumentChanged(object sender, EventArgs e)
		{
			if (_Updating == 0) ShowDocument();
		}

		void ShowDocument()
		{
			if (Text == Document.TextContent) return;
			int caret = SelectionStart;
			_Showing = true;
			Text = Document.TextContent;
			_Showing = false;
			Select(Math.Min(caret, TextLength), 0);
		}

		/// <summary>
		/// What the user typed is the one span in which the view and the document differ.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (_Showing || _Updating > 0) return;
			string before = Document.TextContent, after = Text;
			int start = 0, end = 0;
			while (start < before.Length && start < after.Length && before[start] == after[start]) start++;
			while (end < before.Length - start && end < after.Length - start
				&& before[before.Length - 1 - end] == after[after.Length - 1 - end]) end++;
			Document.Replace(start, before.Length - start - end, after.Substring(start, after.Length - start - end));
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.Control | Keys.Z)) { Document.UndoStack.Undo(); return true; }
			if (keyData == (Keys.Control | Keys.Y)) { Document.UndoStack.Redo(); return true; }
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void Dispose(bool disposing)
		{
			Document.Changed -= HandleDocumentChanged;
			base.Dispose(disposing);
		}
	}

	public class Caret
	{
		readonly TextArea _TextArea;

		internal Caret(TextArea textArea)
		{
			_TextArea = textArea;
		}

		public int Offset
		{
			get { return _TextArea.SelectionStart; }
			set { _TextArea.Select(value, 0); }
		}
	}
}
