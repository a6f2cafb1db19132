using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;

namespace BobBuilder.Actions
{
	/// <summary>
	/// Turns the selected address into a link to it, as one undo step.
	/// </summary>
	internal class Linkify : AbstractEditAction
	{
		public override void Execute(TextArea textArea)
		{
			string address = textArea.SelectedText.Trim();
			if (address.Length == 0) return;
			string link = "<a href=\"" + address + "\">" + address + "</a>";
			int start = textArea.SelectionStart;
			textArea.Document.Replace(start, textArea.SelectionLength, link);
			textArea.Caret.Offset = start + link.Length;
		}
	}
}
