// Stand-in for the ICSharpCode.TextEditor library (not served here): the edit actions BobBuilder runs.
using System.Windows.Forms;

namespace ICSharpCode.TextEditor.Actions
{
	public abstract class AbstractEditAction
	{
		public abstract void Execute(TextArea textArea);

		/// <summary>
		/// Replaces the selection, or inserts at the caret, as one undo step.
		/// </summary>
		protected static void ReplaceSelection(TextArea textArea, string text)
		{
			int start = textArea.SelectionStart;
			textArea.Document.Replace(start, textArea.SelectionLength, text);
			textArea.Caret.Offset = start + text.Length;
		}
	}

	public class Copy : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			if (textArea.SelectionLength > 0) Clipboard.SetText(textArea.SelectedText);
		}
	}

	public class Cut : Copy
	{
		public override void Execute(TextArea textArea)
		{
			if (textArea.SelectionLength == 0) return;
			base.Execute(textArea);
			ReplaceSelection(textArea, string.Empty);
		}
	}

	public class Paste : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			if (Clipboard.ContainsText()) ReplaceSelection(textArea, Clipboard.GetText());
		}
	}

	/// <summary>
	/// Deletes the selection, or the character after the caret.
	/// </summary>
	public class Delete : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			if (textArea.SelectionLength == 0 && textArea.SelectionStart < textArea.TextLength) textArea.SelectionLength = 1;
			ReplaceSelection(textArea, string.Empty);
		}
	}
}
