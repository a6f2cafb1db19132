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
			string selected = textArea.SelectedText;
			string address = selected.Trim();
			if (address.Length == 0) return;
			string link = "<a href=\"" + address + "\">" + address + "</a>";
			int start = textArea.SelectionStart + selected.Length - selected.TrimStart().Length;
			textArea.Document.Replace(start, address.Length, link);
			textArea.Caret.Offset = start + link.Length;
		}
	}
}
