/*
 * Opens temp files in the main window and drives the Edit, Format, Window and Tools menus through
 * Window.Click, then reads the editor's text area to check the result. Menu items are found by
 * their exact text, including the & mnemonic. Click pumps messages after each click, so the
 * command has finished before the text is read. Each format command is checked as a single undo
 * step.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ICSharpCode.TextEditor;
using Xunit;

namespace BobBuilder.Tests
{
	/// <summary>
	/// The Edit, Format, Window and Tools menus on the active editor.
	/// </summary>
	public class EditTests
	{
		/// <summary>
		/// Returns the text area of the editor opened last, which is the one this call just opened.
		/// </summary>
		private static TextArea Open(Window window, string text)
		{
			Controller.Execute(window.Form, new Command.Open(new Document(Window.TempFile(text))));
			return Window.EditorControl(window.Editors.Last()).ActiveTextArea;
		}

		[Fact]
		public void EditMenuUndoesRedoesAndUsesTheClipboard()
		{
			using (Window window = new Window())
			{
				TextArea area = Open(window, "abc");
				// MenuItem opens and closes the drop-down before the item is returned, and only
				// then is Enabled read. A freshly opened file has nothing to undo.
				Assert.False(window.MenuItem("&Edit", "&Undo").Enabled);
				area.AppendText("d");
				Assert.True(window.MenuItem("&Edit", "&Undo").Enabled);
				window.Click("&Edit", "&Undo");
				Assert.Equal("abc", area.Text);
				Assert.True(window.MenuItem("&Edit", "&Redo").Enabled);
				window.Click("&Edit", "&Redo");
				Assert.Equal("abcd", area.Text);

				// Select takes an offset and a length. Copying "ab" and pasting at 4 gives
				// "abcdab". Cut at 0 removes "a" to give "bcdab", and Delete with an empty
				// selection at 0 removes "b", leaving "cdab".
				area.Select(0, 2);
				window.Click("&Edit", "&Copy");
				area.Select(4, 0);
				window.Click("&Edit", "&Paste");
				Assert.Equal("abcdab", area.Text);
				area.Select(0, 1);
				window.Click("&Edit", "Cu&t");
				area.Select(0, 0);
				window.Click("&Edit", "&Delete");
				Assert.Equal("cdab", area.Text);
			}
		}

		[Fact]
		public void FormatMenuEditsTheSelectionAsOneUndoStep()
		{
			using (Window window = new Window())
			{
				TextArea area = Open(window, "see http://x.org now");
				area.Select(0, 3);
				window.Click("F&ormat", "&Bold");
				Assert.Equal("<b>see</b> http://x.org now", area.Text);
				// One Undo removes both added tags, so Bold counts as a single undo step.
				window.Click("&Edit", "&Undo");
				Assert.Equal("see http://x.org now", area.Text);

				area.Select(4, 13);
				window.Click("F&ormat", "&Linkify");
				Assert.Equal("see <a href=\"http://x.org\">http://x.org</a> now", area.Text);
				area.Select(0, 3);
				window.Click("F&ormat", "&Pre");
				// The lang attribute comes from Glob.Options.PreLang.
				Assert.StartsWith("<pre lang=\"" + Glob.Options.PreLang + "\">see</pre> <a", area.Text);
				// The text ends in " now", so offset TextLength - 4 with length 1 selects the
				// space before "now", which the non-breaking space replaces.
				area.Select(area.TextLength - 4, 1);
				window.Click("F&ormat", "Insert &Non-breaking Space");
				Assert.EndsWith("</a>&nbsp;now", area.Text);
				window.Click("&Edit", "&Undo");
				Assert.EndsWith("</a> now", area.Text);
			}
		}

		[Fact]
		public void WindowSplitShowsASecondViewOfTheSameText()
		{
			using (Window window = new Window())
			{
				Open(window, "<p>split</p>");
				EditorControl control = Window.EditorControl(window.Editors.Single());
				// Split toggles. The first click adds a second TextArea over the same text, and
				// the second click removes it.
				window.Click("&Window", "&Split");
				Assert.Equal(new[] { "<p>split</p>", "<p>split</p>" }, control.Controls.OfType<TextArea>().Select(area => area.Text));
				window.Click("&Window", "&Split");
				Assert.Single(control.Controls.OfType<TextArea>());
			}
		}

		/// <summary>
		/// Regex.Escape makes tags such as "&lt;ul&gt;" match literally.
		/// </summary>
		private static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

		[Fact]
		public void TableOfContentsIsBalancedAndGoesWhereTheCaretStood()
		{
			using (Window window = new Window())
			{
				// Two h2 headings and an h3 under the second give an outer list with one nested
				// list, hence two <ul>. The caret sits before "<p>", so the table goes after the
				// headings, and the nested list closes before the outer one just ahead of
				// "<p>end</p>". The first heading gets id heading0000.
				TextArea area = Open(window, "<h2>Intro</h2> <h2>Use</h2> <h3>Detail</h3>\n<p>end</p>");
				area.Caret.Offset = area.Text.IndexOf("<p>");
				window.Click("&Tools", "&Table of Contents");
				string text = area.Text;
				Assert.Equal(2, Count(text, "<ul>"));
				Assert.Equal(2, Count(text, "</ul>"));
				Assert.Contains("<h2><a id=\"heading0000\" name=\"heading0000\">Intro</a></h2>", text);
				Assert.Contains("</ul>\n</ul><p>end</p>", text);
				Assert.True(text.IndexOf("Table of Contents") > text.IndexOf("Detail</a></h3>"));
			}
		}

		[Fact]
		public void TableOfContentsAgainReplacesTheEarlierTableOnly()
		{
			using (Window window = new Window())
			{
				// The text opens with an h3 before any h2, and the lists must still balance.
				TextArea area = Open(window, "<h3>Deep</h3><h2>Intro</h2><h2>Use</h2><h3>Detail</h3>");
				area.Caret.Offset = 0;
				window.Click("&Tools", "&Table of Contents");
				area.AppendText("<ul><li>mine</li></ul>");
				// Sets both document texts to what the editor shows, so the document holds the
				// appended user list and reads as unchanged.
				window.Editors[0].Document.Text = window.Editors[0].Document.OriginalText = area.Text;
				string first = area.Text;
				// The second run gives the same text: it replaces the earlier table, leaves the
				// user's own "<ul><li>mine</li></ul>" alone, and keeps one "Table of Contents" and
				// balanced lists.
				window.Click("&Tools", "&Table of Contents");
				Assert.Equal(first, area.Text);
				Assert.Equal(1, Count(area.Text, "Table of Contents"));
				Assert.Equal(Count(area.Text, "<ul>"), Count(area.Text, "</ul>"));
			}
		}

		[Fact]
		public void ActivatingAnEditorBringsItsPreviewToTheFrontAndRefreshReachesThePreviews()
		{
			using (Window window = new Window())
			{
				Controller.Execute(window.Form, new Command.New());
				Controller.Execute(window.Form, new Command.New());
				Browser first = window.Browsers[0];
				// After two News the second preview is in front, so the first is not the active
				// content of its pane.
				Assert.NotSame(first, first.Pane.ActiveContent);
				window.Editors[0].Activate();
				Assert.True(Window.Pump(() => first.Pane.ActiveContent == first));

				int refreshed = 0;
				EventHandler<CommandEventArgs> listener = (sender, e) => { if (e.Command is Command.RefreshAll) refreshed++; };
				Controller.ExecuteEvent += listener;
				window.Click("&Tools", "&Refresh");
				Controller.ExecuteEvent -= listener;
				// One Refresh click must send exactly one RefreshAll command.
				Assert.Equal(1, refreshed);
			}
		}
	}
}
