using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;

namespace BobBuilder
{
	/// <summary>
	/// The Editor's text control: runs edit actions and inserts text on the active view.
	/// </summary>
	internal class EditorControl : TextEditorControl
	{
		public void ExecuteAction(AbstractEditAction action)
		{
			action.Execute(ActiveTextArea);
		}

		/// <summary>
		/// Inserts at the caret, replacing a selection, as one undo step.
		/// </summary>
		public void EditInsert(string text)
		{
			TextArea textArea = ActiveTextArea;
			int start = textArea.SelectionStart;
			textArea.Document.Replace(start, textArea.SelectionLength, text);
			textArea.Caret.Offset = start + text.Length;
		}
	}
}
