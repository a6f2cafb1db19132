// Stand-in for the ICSharpCode.TextEditor library (not served here): the document, its undo stack and
// the editor properties, with only the members BobBuilder calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace ICSharpCode.TextEditor.Document
{
	public enum BracketMatchingStyle { Before, After }
	public enum DocumentSelectionMode { Normal, Additive }
	public enum IndentStyle { None, Auto, Smart }
	public enum LineViewerStyle { None, FullRow }

	/// <summary>
	/// Settings of the editor; the views apply the font, the rest is only kept.
	/// </summary>
	public class DefaultTextEditorProperties
	{
		public bool AllowCaretBeyondEOL { get; set; }
		public bool AutoInsertCurlyBracket { get; set; } = true;
		public BracketMatchingStyle BracketMatchingStyle { get; set; } = BracketMatchingStyle.After;
		public bool ConvertTabsToSpaces { get; set; }
		public bool CreateBackupCopy { get; set; }
		public bool CutCopyWholeLine { get; set; } = true;
		public DocumentSelectionMode DocumentSelectionMode { get; set; }
		public bool EnableFolding { get; set; } = true;
		public Encoding Encoding { get; set; } = Encoding.UTF8;
		public Font Font { get; set; } = new Font(FontFamily.GenericMonospace, 10.0f);
		public bool HideMouseCursor { get; set; }
		public int IndentationSize { get; set; } = 4;
		public IndentStyle IndentStyle { get; set; } = IndentStyle.Smart;
		public bool IsIconBarVisible { get; set; }
		public string LineTerminator { get; set; } = "\r\n";
		public LineViewerStyle LineViewerStyle { get; set; }
		public bool MouseWheelScrollDown { get; set; } = true;
		public bool MouseWheelTextZoom { get; set; } = true;
		public bool ShowEOLMarker { get; set; }
		public bool ShowHorizontalRuler { get; set; }
		public bool ShowInvalidLines { get; set; }
		public bool ShowLineNumbers { get; set; } = true;
		public bool ShowMatchingBracket { get; set; } = true;
		public bool ShowSpaces { get; set; }
		public bool ShowTabs { get; set; }
		public bool ShowVerticalRuler { get; set; } = true;
		public int TabIndent { get; set; } = 4;
		public bool UseAntiAliasedFont { get; set; }
		public bool UseCustomLine { get; set; }
		public int VerticalRulerRow { get; set; } = 80;
	}

	/// <summary>
	/// The text that every view shows; each Insert, Remove or Replace is one step on the undo stack.
	/// </summary>
	public class TextDocument
	{
		string _Text = string.Empty;

		public TextDocument()
		{
			UndoStack = new UndoStack(this);
		}

		public event EventHandler Changed;

		public UndoStack UndoStack { get; private set; }

		/// <summary>
		/// Setting the whole text starts a new history.
		/// </summary>
		public string TextContent
		{
			get { return _Text; }
			set
			{
				_Text = value ?? string.Empty;
				UndoStack.Clear();
				Changed?.Invoke(this, EventArgs.Empty);
			}
		}

		public char GetCharAt(int offset) { return _Text[offset]; }
		public string GetText(int offset, int length) { return _Text.Substring(offset, length); }
		public void Insert(int offset, string text) { Replace(offset, 0, text); }
		public void Remove(int offset, int length) { Replace(offset, length, string.Empty); }

		/// <summary>
		/// Unlike the library's document, which drops edits while it is read-only, this one has no
		/// read-only state and applies every edit.
		/// </summary>
		public void Replace(int offset, int length, string text)
		{
			string removed = _Text.Substring(offset, length);
			_Text = _Text.Remove(offset, length).Insert(offset, text);
			UndoStack.Push(new UndoStack.Edit(offset, removed, text));
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class UndoStack
	{
		internal class Edit
		{
			public int Offset;
			public string Removed;
			public string Inserted;
			public Edit(int offset, string removed, string inserted) { Offset = offset; Removed = removed; Inserted = inserted; }
		}

		readonly TextDocument _Document;
		readonly List<List<Edit>> _Undo = new List<List<Edit>>();
		readonly List<List<Edit>> _Redo = new List<List<Edit>>();
		bool _Replaying;

		internal UndoStack(TextDocument document)
		{
			_Document = document;
		}

		public bool CanUndo { get { return _Undo.Count > 0; } }
		public bool CanRedo { get { return _Redo.Count > 0; } }

		internal void Push(Edit edit)
		{
			if (_Replaying) return;
			_Undo.Add(new List<Edit> { edit });
			_Redo.Clear();
		}

		internal void Clear()
		{
			_Undo.Clear();
			_Redo.Clear();
		}

		/// <summary>
		/// Joins the last count steps into one.
		/// </summary>
		public void CombineLast(int count)
		{
			count = Math.Min(count, _Undo.Count);
			if (count < 2) return;
			List<Edit> step = new List<Edit>();
			for (int i = _Undo.Count - count; i < _Undo.Count; i++) step.AddRange(_Undo[i]);
			_Undo.RemoveRange(_Undo.Count - count, count);
			_Undo.Add(step);
		}

		public void Undo()
		{
			if (!CanUndo) return;
			List<Edit> step = _Undo[_Undo.Count - 1];
			_Undo.RemoveAt(_Undo.Count - 1);
			for (int i = step.Count - 1; i >= 0; i--) Replay(step[i].Offset, step[i].Inserted, step[i].Removed);
			_Redo.Add(step);
		}

		public void Redo()
		{
			if (!CanRedo) return;
			List<Edit> step = _Redo[_Redo.Count - 1];
			_Redo.RemoveAt(_Redo.Count - 1);
			foreach (Edit edit in step) Replay(edit.Offset, edit.Removed, edit.Inserted);
			_Undo.Add(step);
		}

		void Replay(int offset, string from, string to)
		{
			_Replaying = true;
			try { _Document.Replace(offset, from.Length, to); }
			finally { _Replaying = false; }
		}
	}
}
