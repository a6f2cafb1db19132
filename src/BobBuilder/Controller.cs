/*
 * Routes each command object through one singleton controller. ExecuteCore switches on CommandId,
 * runs the matching Do method and returns the same command, so the caller reads Exception, Cancel
 * or Document from it. Most Do methods update the document registry or the file system and then
 * forward the command to ExecuteEvent subscribers through OnExecute. Ids without a case go
 * straight to subscribers via DoDefault. Errors are caught at each level, stored on the command's
 * Exception and shown in a modal DlgException instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace BobBuilder
{
	internal class Controller
	{
		private static Controller _Singleton = new Controller();
		protected static Controller Instance { get { return _Singleton; } set { _Singleton = value; } }

		public static BobBuilder.Command.ICommand Execute(object sender, BobBuilder.Command.ICommand command) { return Instance.ExecuteCore(sender, command); }
		public static event EventHandler<CommandEventArgs> ExecuteEvent;
		/// <summary>
		/// The controller keeps no current-document state of its own. GetCurrentDocument is only
		/// forwarded to ExecuteEvent, so the result is whatever a subscriber writes into the
		/// command's Document.
		/// </summary>
		public static Document CurrentDocument { get { return Instance.ExecuteCore(null, new BobBuilder.Command.GetCurrentDocument()).Document; } }

		public static void HandleException(BobBuilder.Command.ICommand command, Exception x, string message) { Instance.HandleExceptionCore(command, x, message); }

		private Dictionary<int, Document> _Documents = new Dictionary<int, Document>();

		protected Controller()
		{

		}
		protected virtual void OnExecute(object sender, BobBuilder.Command.ICommand command)
		{
			// The delegate is copied to a local, so an unsubscribe between the null check and the
			// call cannot leave a null delegate to invoke.
			EventHandler<CommandEventArgs> handler = ExecuteEvent;
			if (null == handler) return;
			try
			{
				handler(sender, new CommandEventArgs(command));
			}
			catch (Exception x)
			{
				string message = "Unexpected error propagating command:\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
		}
		protected virtual BobBuilder.Command.ICommand ExecuteCore(object sender, BobBuilder.Command.ICommand command)
		{
			try
			{
				switch (command.CommandId)
				{
					case BobBuilder.Command.CommandId.New: DoNew(sender, (BobBuilder.Command.New)command); break;
					case BobBuilder.Command.CommandId.Open: DoOpen(sender, (BobBuilder.Command.Open)command); break;
					case BobBuilder.Command.CommandId.Save: DoSave(sender, (BobBuilder.Command.Save)command); break;
					case BobBuilder.Command.CommandId.SaveAll: DoSaveAll(sender, (BobBuilder.Command.SaveAll)command); break;
					case BobBuilder.Command.CommandId.CanClose: DoCanClose(sender, (BobBuilder.Command.CanClose)command); break;
					case BobBuilder.Command.CommandId.Close: DoClose(sender, (BobBuilder.Command.Close)command); break;
					case BobBuilder.Command.CommandId.CloseAll: DoCloseAll(sender, (BobBuilder.Command.CloseAll)command); break;
					case BobBuilder.Command.CommandId.SetTableOfContents: DoSetTableOfContents(sender, (BobBuilder.Command.SetTableOfContents)command); break;
					case BobBuilder.Command.CommandId.GetCurrentDocument:
					case BobBuilder.Command.CommandId.RefreshAll:
					default: DoDefault(sender, command); break;
				}
			}
			catch (Exception x)
			{
				string message = "Unexpected error processing command:\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
			// The command is returned even after a failure; callers test its Exception instead of
			// catching.
			return command;
		}
		protected virtual void DoDefault(object sender, BobBuilder.Command.ICommand command)
		{
			try
			{
				OnExecute(sender, command);
			}
			catch (Exception x)
			{
				string message = "Unexpected error defaulting command:\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
		}
		/// <summary>
		/// Registers a new unsaved document and announces it as an Open command. It goes to
		/// DoDefault rather than DoOpen, so no file is read and no duplicate-path check runs.
		/// </summary>
		protected virtual void DoNew(object sender, BobBuilder.Command.New command)
		{
			Document document = new Document();

			// Default in case no download
			document.Text = document.OriginalText = "<html>\n<head>\n\t<title></title>\n</head>\n<body>\n</body>\n</html>";

			if (Glob.Options.DownloadTemplate)
			{
				// Download
				try
				{
					// The whole response is buffered in memory and rewound, so the zip reader gets
					// a seekable stream positioned at offset 0.
					using (MemoryStream ms = new MemoryStream())
					{
						// Download; BOBBUILDER_TEMPLATE_URL points it at another server, such as a local one.
						string address = Environment.GetEnvironmentVariable("BOBBUILDER_TEMPLATE_URL");
						System.Net.WebRequest request = System.Net.WebRequest.Create(string.IsNullOrEmpty(address) ? @"http://www.codeproject.com/info/codeproject_template.zip" : address);
						using (Stream stream = request.GetResponse().GetResponseStream())
						{
							byte[] buffer = new byte[1024 * 1024];
							int cb;
							while (0 < (cb = stream.Read(buffer, 0, buffer.Length)))
							{
								ms.Write(buffer, 0, cb);
							}
						}
						ms.Seek(0, SeekOrigin.Begin);

						// Unzip
						ICSharpCode.SharpZipLib.Zip.ZipFile zipfile = new ICSharpCode.SharpZipLib.Zip.ZipFile(ms);
						// Keeps ZipFile from closing the MemoryStream, whose lifetime belongs to
						// the using block above.
						zipfile.IsStreamOwner = false;
						foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry in zipfile)
						{
							// The extension match ignores case but covers only .html, so .HTML
							// counts and .htm does not. Each match overwrites the text, so if the
							// archive lists a.html then b.html, b.html wins.
							if (Path.GetExtension(zipEntry.Name).Equals(".html", StringComparison.OrdinalIgnoreCase))
							{
								using (StreamReader sr = new StreamReader(zipfile.GetInputStream(zipEntry)))
								{
									document.Text = document.OriginalText = sr.ReadToEnd();
								}
							}
						}
					}
				}
				catch (Exception x)
				{
					DlgException dlg = new DlgException(x);
					dlg.TextMessage = "Failed to download CodeProject template";
					dlg.ShowDialog();
				}
			}

			// Pass along
			_Documents.Add(document.Id, document);
			DoDefault(sender, new BobBuilder.Command.Open(document));
		}

		protected virtual void DoOpen(object sender, BobBuilder.Command.Open command)
		{
			Document document = command.Document;
			string path = document.Filepath;
			try
			{
				foreach (Document doc in _Documents.Values)
				{
					// Paths compare ordinal and case-insensitive, so C:\a.html and c:\A.HTML count
					// as the same file. The prompt appears once for each matching open document.
					if (0 == string.Compare(path, doc.Filepath, StringComparison.OrdinalIgnoreCase))
					{
						if (DialogResult.OK != MessageBox.Show("This file is already open.\n\nDo you want to proceed?", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
						{
							// Cancelling leaves the document unread and unregistered and skips
							// forwarding, so subscribers never receive this Open.
							return;
						}
					}
				}

				document.Text = document.OriginalText = File.ReadAllText(path);
				_Documents.Add(document.Id, document);
			}
			catch (Exception x)
			{
				string message = "Failed to open file:\n\n" + path + "\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
			// Reached after success and after a caught read failure; in the failure case
			// command.Exception is already set when subscribers receive the command.
			DoDefault(sender, command);
		}
		protected virtual void DoSave(object sender, BobBuilder.Command.Save command)
		{
			Document document = command.Document;
			// Save As, and any document that has never been saved, asks for a path first;
			// cancelling the dialog leaves the document unchanged and marks the command as not saved.
			if (command.Rename || string.IsNullOrEmpty(command.Document.Filepath))
			{
				SaveFileDialog dlg = new SaveFileDialog();
				dlg.Filter = "HTML files ( *.html, *.htm )|*.html;*.htm|All Files ( *.* )|*.*";
				// Cancellation is signalled only through command.Exception, which
				// DoSetTableOfContents tests before continuing. A sender that is not an
				// IWin32Window gives a null owner.
				if (DialogResult.OK != dlg.ShowDialog(sender as IWin32Window)) { command.Exception = new OperationCanceledException("Save cancelled"); return; }
				command.Document.Filepath = dlg.FileName;
			}
			try
			{
				File.WriteAllText(command.Document.Filepath, document.Text);
				document.OriginalText = document.Text;
				OnExecute(sender, command);
			}
			catch (Exception x)
			{
				string message = "Failed to save file:\n\n" + command.Document.Filepath + "\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
		}
		/// <summary>
		/// Each registered document is written, changed or not, through its own throwaway Save
		/// command. A cancelled dialog or failed write for one document does not stop the rest, and
		/// nothing is recorded or forwarded for the SaveAll command itself.
		/// </summary>
		protected virtual void DoSaveAll(object sender, BobBuilder.Command.SaveAll command)
		{
			try
			{
				foreach (Document document in _Documents.Values)
				{
					this.DoSave(sender, new BobBuilder.Command.Save(document));
				}
			}
			catch (Exception x)
			{
				string message = "Failed to save all:\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
		}
		protected virtual void DoCanClose(object sender, BobBuilder.Command.CanClose command)
		{
			DoDefault(sender, command);
		}
		protected virtual void DoClose(object sender, BobBuilder.Command.Close command)
		{
			try
			{
				BobBuilder.Command.CanClose canClose = new BobBuilder.Command.CanClose(command.Document);
				this.DoCanClose(sender, canClose);
				command.Cancel = canClose.Cancel;
				if (canClose.Cancel) return;

				// OnExecute catches subscriber exceptions itself, so the document is removed from
				// the registry even if a subscriber throws.
				OnExecute(sender, command);
				_Documents.Remove(command.Document.Id);
			}
			catch (Exception x)
			{
				string message = "Failed to close:\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
		}
		protected virtual void DoCloseAll(object sender, BobBuilder.Command.CloseAll command)
		{
			try
			{
				// The values are snapshotted because DoClose removes entries, and changing a
				// Dictionary during a foreach over it throws.
				List<Document> documents = new List<Document>(_Documents.Values);
				foreach (Document document in documents)
				{
					BobBuilder.Command.Close close = new BobBuilder.Command.Close(document);
					DoClose(sender, close);
					// The first veto stops the loop. With three documents and a veto on the second
					// in snapshot order, the first is closed, the second and third stay open, and
					// CloseAll.Cancel becomes true.
					if (close.Cancel)
					{
						command.Cancel = true;
						break;
					}
				}
			}
			catch (Exception x)
			{
				string message = "Failed to close all:\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
		}
		protected virtual void DoSetTableOfContents(object sender, BobBuilder.Command.SetTableOfContents command)
		{
			try
			{
				Document document = CurrentDocument;
				if (null == document)
				{
					if (0 == _Documents.Count)
					{
						MessageBox.Show("Please open a document", "No document", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					else
					{
						MessageBox.Show("Please activate a document", "No document", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					return;
				}

				if (document.HasChanged)
				{
					switch (MessageBox.Show("Do you want to save your document before\nattempting the Table of Contents?\n\nRecommended: YES", "Save changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
					{
						case DialogResult.No: break;
						case DialogResult.Yes:
							// Goes through ExecuteCore, so an untitled document gets the Save As
							// dialog. A cancelled dialog or a failed write leaves Exception set,
							// and the table of contents is not requested.
							BobBuilder.Command.ICommand result = this.ExecuteCore(sender, new BobBuilder.Command.Save(document));
							if (null != result.Exception) return;
							break;
						case DialogResult.Cancel:
						default: return;
					}
				}

				command.Document = document;
				OnExecute(sender, command);
			}
			catch (Exception x)
			{
				string message = "Failed to generate Table of Contents:\n\nSender:\n" + sender + "\n\nCommand:\n" + command;
				HandleException(command, x, message);
			}
		}

		[Conditional( "DEBUG" )]
		protected void ValidateDocument(BobBuilder.Command.ICommand command)
		{
			if (command is BobBuilder.Command.DocumentCommand)
			{
				if (null != command.Document)
				{
				}
			}
		}
		/// <summary>
		/// The exception is stored on the command before the modal dialog opens; callers read it
		/// from the command that ExecuteCore returns.
		/// </summary>
		protected virtual void HandleExceptionCore(BobBuilder.Command.ICommand command, Exception x, string message)
		{
			command.Exception = x;

			DlgException dlg = new DlgException(x);
			dlg.TextMessage = message;
			dlg.ShowDialog();
		}
	}
}
