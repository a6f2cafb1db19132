using System.IO;
using System.Threading;

namespace BobBuilder
{
	/// <summary>
	/// An HTML article being edited: its text, the text as last loaded or saved, and its file.
	/// </summary>
	internal class Document
	{
		private static int s_LastId = 0;

		public Document()
		{
			Id = Interlocked.Increment(ref s_LastId);
		}

		public Document(string filepath) : this()
		{
			Filepath = filepath;
		}

		/// <summary>
		/// Unique per document; tabs and the Controller key on it.
		/// </summary>
		public int Id { get; private set; }
		public string Text { get; set; }
		public string OriginalText { get; set; }
		public string Filepath { get; set; }

		public bool HasChanged { get { return Text != OriginalText; } }

		public string Name
		{
			get { return string.IsNullOrEmpty(Filepath) ? "New document " + Id : Path.GetFileName(Filepath); }
		}

		public string FullName
		{
			get { return string.IsNullOrEmpty(Filepath) ? Name : Filepath; }
		}
	}
}
