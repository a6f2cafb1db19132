/*
 * Builds an error dialog in code: a message label docked at the top, the exception's full text in
 * a read-only scrolling box in the middle, and an OK button at the bottom. Setting TextMessage
 * resizes the window so the wrapped message fits without shrinking the details box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BobBuilder
{
	/// <summary>
	/// Shows a message with the details of an exception.
	/// </summary>
	class DlgException : Form
	{
		private TextBox _Details = new TextBox();
		private Label _Message = new Label();

		public DlgException(Exception exception)
		{
			Text = "Error";
			ClientSize = new Size(520, 320);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Dock = DockStyle.Bottom;
			AcceptButton = ok;

			_Message.Dock = DockStyle.Top;
			_Message.Height = 80;
			_Message.Padding = new Padding(8);

			_Details.Multiline = true;
			_Details.ReadOnly = true;
			_Details.ScrollBars = ScrollBars.Both;
			_Details.Dock = DockStyle.Fill;
			// Bare newlines become the platform newline, because a multiline TextBox only breaks
			// lines at those.
			_Details.Text = exception.ToString().Replace("\n", Environment.NewLine);

			// The Fill box is added first because docking lays out the last-added controls first,
			// so it takes only the space left by the label and the button.
			Controls.Add(_Details);
			Controls.Add(_Message);
			Controls.Add(ok);
		}

		public string TextMessage
		{
			get { return _Message.Text; }
			set
			{
				_Message.Text = value;
				// The text is measured at the label's inner width with word wrap. For example, 520
				// minus 16 of padding leaves 504, and three 15-pixel lines give 45 + 16 = 61.
				int height = TextRenderer.MeasureText(value, _Message.Font, new Size(ClientSize.Width - _Message.Padding.Horizontal, 0), TextFormatFlags.WordBreak).Height + _Message.Padding.Vertical;
				// The window changes by the difference from the old label height, which must be
				// read before the next line overwrites it; going from 80 to 61 takes the client
				// height from 320 to 301.
				ClientSize = new Size(ClientSize.Width, ClientSize.Height + height - _Message.Height);
				_Message.Height = height;
			}
		}
	}
}
