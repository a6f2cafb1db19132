/*
 * Defines the messages routed through the Controller. Each CommandId has exactly one class below,
 * and that class's constructor fixes the id and whether the command carries a Document. Listeners
 * answer by writing into the command object, and the caller reads the result back after Execute.
 * For example, MainForm fills Document for GetCurrentDocument and reads Cancel from CloseAll when
 * the window closes. MainForm does not open tabs for an Open whose Exception is set.
 */
using System;

namespace BobBuilder.Command
{
	/// <summary>
	/// Listeners switch on these ids and then cast the command to the class that owns the id.
	/// </summary>
	internal enum CommandId
	{
		New, Open, Save, SaveAll, CanClose, Close, CloseAll, SetTableOfContents, GetCurrentDocument,
		SetCurrentDocument, RefreshAll, TextChanged, EditorPropertiesChanged, GetTableOfContents
	}

	/// <summary>
	/// What the Controller routes to its listeners; Exception is set when handling it failed.
	/// </summary>
	internal interface ICommand
	{
		CommandId CommandId { get; }
		/// <summary>
		/// This is settable so a listener can fill it in, as MainForm does for GetCurrentDocument
		/// with the document of the active tab.
		/// </summary>
		Document Document { get; set; }
		Exception Exception { get; set; }
	}

	/// <summary>
	/// A command that carries a Document; commands with none leave it null.
	/// </summary>
	internal abstract class DocumentCommand : ICommand
	{
		protected DocumentCommand(CommandId commandId, Document document)
		{
			CommandId = commandId;
			Document = document;
		}

		/// <summary>
		/// It is fixed at construction, so the id always matches the concrete class and a listener
		/// can rely on its cast.
		/// </summary>
		public CommandId CommandId { get; private set; }
		public Document Document { get; set; }
		public Exception Exception { get; set; }

		public override string ToString()
		{
			// For example, an Open of a.html prints "Open a.html", New prints just "New", and an
			// unsaved document prints its Name, such as "Save New document 3".
			return CommandId + (null == Document ? string.Empty : " " + Document.FullName);
		}
	}

	internal class New : DocumentCommand { public New() : base(CommandId.New, null) { } }
	internal class Open : DocumentCommand { public Open(Document document) : base(CommandId.Open, document) { } }
	internal class SaveAll : DocumentCommand { public SaveAll() : base(CommandId.SaveAll, null) { } }
	internal class SetTableOfContents : DocumentCommand { public SetTableOfContents() : base(CommandId.SetTableOfContents, null) { } }
	/// <summary>
	/// It starts with no Document and stays null when no tab holding a document is active.
	/// </summary>
	internal class GetCurrentDocument : DocumentCommand { public GetCurrentDocument() : base(CommandId.GetCurrentDocument, null) { } }
	internal class SetCurrentDocument : DocumentCommand { public SetCurrentDocument(Document document) : base(CommandId.SetCurrentDocument, document) { } }
	internal class TextChanged : DocumentCommand { public TextChanged(Document document) : base(CommandId.TextChanged, document) { } }
	internal class RefreshAll : DocumentCommand { public RefreshAll() : base(CommandId.RefreshAll, null) { } }

	/// <summary>
	/// When a Save passes through MainForm, MainForm stores Document.Filepath as the last file,
	/// with or without Rename.
	/// </summary>
	internal class Save : DocumentCommand
	{
		public Save(Document document) : base(CommandId.Save, document) { }
		/// <summary>
		/// Save As: asks for a new path even when the document has one.
		/// </summary>
		public bool Rename { get; set; }
	}

	internal class CanClose : DocumentCommand
	{
		public CanClose(Document document) : base(CommandId.CanClose, document) { }
		/// <summary>
		/// A listener sets this to keep the document open, and the caller reads it back after
		/// Execute returns.
		/// </summary>
		public bool Cancel { get; set; }
	}

	internal class Close : DocumentCommand
	{
		public Close(Document document) : base(CommandId.Close, document) { }
		public bool Cancel { get; set; }
	}

	internal class CloseAll : DocumentCommand
	{
		public CloseAll() : base(CommandId.CloseAll, null) { }
		/// <summary>
		/// MainForm's OnFormClosing copies this into FormClosingEventArgs.Cancel, so a single
		/// refusal keeps the main window open.
		/// </summary>
		public bool Cancel { get; set; }
	}

	internal class EditorPropertiesChanged : DocumentCommand
	{
		/// <summary>
		/// It carries no Document because the properties concern every editor, and Properties can
		/// only be set here.
		/// </summary>
		public EditorPropertiesChanged(EditorProperties properties) : base(CommandId.EditorPropertiesChanged, null) { Properties = properties; }
		public EditorProperties Properties { get; private set; }
	}

	internal class GetTableOfContents : DocumentCommand
	{
		public GetTableOfContents(Document document) : base(CommandId.GetTableOfContents, document) { }
		public bool OK { get; set; }
		public bool IsLoading { get; set; }
		public string TOC { get; set; }
	}
}
