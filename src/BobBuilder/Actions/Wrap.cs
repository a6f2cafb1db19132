using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;

namespace BobBuilder.Actions
{
	/// <summary>
	/// Puts an opening and a closing tag around the selection, or at the caret, as one undo step.
	/// </summary>
	internal class Wrap : AbstractEditAction
	{
		private string _Open;
		private string _Close;

		public Wrap(string tag) : this("<" + tag + ">", "</" + tag + ">")
		{
		}

		public Wrap(string open, string close)
		{
			_Open = open;
			_Close = close;
		}

		public override void Execute(TextArea textArea)
		{
			int start = textArea.SelectionStart;
			string selected = textArea.SelectedText;
			textArea.Document.Replace(start, selected.Length, _Open + selected + _Close);
			// The wrapped text stays selected.
			textArea.Select(start + _Open.Length, selected.Length);
		}
	}
}
