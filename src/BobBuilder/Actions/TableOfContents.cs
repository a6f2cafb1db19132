/*
 * Builds or refreshes an HTML table of contents in the editor text. Headings up to a configured
 * level are matched, and each accepted heading gets an anchor named from a prefix and its running
 * number, with missing closing and opening anchor tags inserted. Edits run from the last heading
 * to the first so offsets taken from the unedited text stay valid. A nested list linking to those
 * anchors then replaces an earlier table or goes in at the caret. All edits are merged into one
 * undo step, and on failure that step is undone before rethrowing.
 */
using ICSharpCode.TextEditor.Actions;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace BobBuilder.Actions
{
	/// <summary>
	/// Creates an append a Table of Contents based on the headings in the document.
	/// </summary>
	internal class TableOfContents : AbstractEditAction
	{
		/// <summary>
		/// Besides naming new anchors, this prefix marks an existing anchor as one this action made
		/// and may remove.
		/// </summary>
		const string AnchorNamePrefix = "heading";

		private const string _Heading = "<h2>Table of Contents</h2>";

		private static readonly Regex _TableOfContents = new Regex(_Heading, RegexOptions.Compiled);

		/// <summary>
		/// Without Singleline, '.' skips newlines, so a heading must sit on one line; the
		/// backreference requires the closing tag to have the same level digit as the opening one.
		/// </summary>
		private static readonly Regex _Headings = new Regex(@"<\s*h(?<level>\d).*?>(?<aopen><a\s.*?>)?(?<text>.*?)(?<aclose></a>)?</\s*h\k<level>.*?>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

		/// <summary>
		/// Executes this 'Table of Contents' action.
		/// </summary>
		public override void Execute(ICSharpCode.TextEditor.TextArea textArea)
		{
			try
			{
				int count = 0;

				textArea.BeginUpdate();
				try
				{
					int offset = textArea.Caret.Offset;

					var headings = _Headings.Matches(textArea.Document.TextContent);

					ICollection<HeadingMatch> accepted = new List<HeadingMatch>(headings.Count);
					int k = 0;
					foreach (Match match in headings)
					{
						// The table's own heading also matches the heading pattern; this exact
						// comparison keeps it out of the list.
						if (match.Value == _Heading)
							continue;

						int level = 0;
						if (int.TryParse(match.Groups["level"].Value, out level))
						{
							if (level <= Glob.Options.MaxHeadingForTableOfContents)
							{
								// k counts only accepted headings, so anchors number 0000, 0001
								// and so on in document order.
								accepted.Add(new HeadingMatch(k++, match, level));
							}
						}
					}

					// Going backwards means each edit lies after every match still to be handled,
					// whose indexes come from the unedited text.
					foreach (var m in accepted.Reverse())
					{
						var textGroup = Tag.FromGroup(m.Match.Groups["text"]);

						if (textGroup == null || string.IsNullOrEmpty(textGroup.Text))
							continue;

						var aopenGroup = Tag.FromGroup(m.Match.Groups["aopen"]);
						var acloseGroup = Tag.FromGroup(m.Match.Groups["aclose"]);

						// Inserting at the text end first leaves textGroup.Start and aopenGroup
						// unshifted for the steps below.
						// Edits above the caret move the place where it stood in the text.
						if (acloseGroup == null)
						{
							textArea.Document.Insert(textGroup.End, "</a>");
							if (textGroup.End < offset) offset += "</a>".Length;
							count++;
						}

						var anchor = "<a id=\"" + m.Anchor + "\" name=\"" + m.Anchor + "\">";
						// An existing anchor equal to this one, ignoring case, is kept; otherwise
						// the new anchor goes between the old opening tag and the text.
						if (aopenGroup == null || !aopenGroup.Text.Equals(anchor, StringComparison.OrdinalIgnoreCase))
						{
							textArea.Document.Insert(textGroup.Start, anchor);
							if (textGroup.Start < offset) offset += anchor.Length;
							count++;

							// The old opening anchor is removed only if its name starts with the
							// prefix; any other anchor stays in front of the new one.
							if (aopenGroup != null)
							{
								var name = aopenGroup.GetAttribute("name");
								if (!string.IsNullOrEmpty(name) && name.StartsWith(AnchorNamePrefix))
								{
									// aopenGroup.Start lies before textGroup.Start, so the insert
									// just made does not move it.
									textArea.Document.Remove(aopenGroup.Start, aopenGroup.Length);
									if (aopenGroup.Start < offset) offset -= aopenGroup.Length;
									count++;
								}
							}
						}
					}

					// The levels of the open lists, innermost on top; the outermost list stays open to the
					// end, so the table is one list whatever order the levels come in.
					Stack<int> levels = new Stack<int>();
					string tableOfContents = _Heading + "\n";
					foreach (HeadingMatch m in accepted)
					{
						var level = m.Level;
						// Closes deeper lists but never the outermost. For levels 3 then 1 the
						// stack is [3], nothing pops, and the level 1 entry joins the same list.
						while (levels.Count > 1 && level < levels.Peek())
						{
							tableOfContents += "</ul>\n";
							levels.Pop();
						}
						// For levels 2, 3, 2: open a list for 2, open a nested one for 3, then
						// close it and add the third entry beside the first.
						if (levels.Count == 0 || level > levels.Peek())
						{
							tableOfContents += "<ul>\n";
							levels.Push(level);
						}

						tableOfContents += "<li><a href=\"#" + m.Anchor + "\">" + m.Match.Groups["text"] + "</a></li>\n";
					}

					// With no accepted headings the result is the heading followed by an empty
					// list.
					if (levels.Count == 0)
					{
						tableOfContents += "<ul>";
						levels.Push(0);
					}

					for (; levels.Count > 1; levels.Pop())
					{
						tableOfContents += "</ul>\n";
					}
					tableOfContents += "</ul>";

					// Only the first earlier table counts, and the new one is inserted at its
					// index.
					var tocMatches = _TableOfContents.Matches(textArea.Document.TextContent);
					if (tocMatches.Count > 0)
					{
						var tocMatch = tocMatches[0];
						offset = tocMatch.Index;
						int level = 0;
						int nextOffset = tocMatch.Index + tocMatch.Length;
						// Walks tags after the old heading, counting list depth; list item and
						// link tags leave the depth unchanged.
						while (nextOffset < textArea.Document.TextContent.Length)
						{
							var ul = Tag.GetNext(textArea, nextOffset);
							if (ul == null)
								break;

							// Set at the end of the next tag
							nextOffset = ul.End;

							// If the first tag is not a list, nothing is removed and the new table
							// goes in just before the old heading.
							if (level == 0 && !ul.Text.Equals("<ul>", StringComparison.OrdinalIgnoreCase))
								break;

							if (ul.Text.Equals("<ul>", StringComparison.OrdinalIgnoreCase))
								level++;

							if (ul.Text.Equals("</ul>", StringComparison.OrdinalIgnoreCase))
								level--;

							// Depth back at zero means the matching closing tag was reached; the
							// old heading and its whole list are removed.
							if (level == 0)
							{
								textArea.Document.Remove(offset, nextOffset - offset);
								count++;
								break;
							}
						}
					}

					// Without an earlier table, the insert goes where the caret stood in the text
					// before the command.
					textArea.Document.Insert(offset, tableOfContents);
					count++;
				}
				finally
				{
					// count holds one for each insert and remove, so they become one undo step.
					if (count > 1)
						textArea.Document.UndoStack.CombineLast(count);
					textArea.EndUpdate();
					textArea.Refresh();
				}
			}
			catch (Exception ex)
			{
				try
				{
					textArea.Document.UndoStack.Undo();
				}
				catch (Exception)
				{
					throw new ApplicationException("Action 'TableOfContents' failed. Attempted undo also failed.", ex);
				}
				throw new ApplicationException("Action 'TableOfContents' failed. Changes have been undone.", ex);
			}
		}

		/// <summary>
		/// A span of document text, Start inclusive and End exclusive; setting Length moves End.
		/// </summary>
		private class Tag
		{
			public int Start { get; set; }
			public int End { get; set; }
			public int Length
			{
				get { return End - Start; }
				set { End = Start + value; }
			}
			public string Text { get; set; }

			public Tag()
			{
				Start = 0;
				End = 0;
				Text = null;
			}

			/// <summary>
			/// Scans backwards from offset - 1 for '&gt;' and then '&lt;'; null unless both are
			/// found.
			/// </summary>
			public static Tag GetPrev(ICSharpCode.TextEditor.TextArea textArea, int offset)
			{
				var tag = new Tag();
				int mode = 0;
				for (int i = offset - 1; mode < 2 && i >= 0; i--)
				{
					char c = textArea.Document.GetCharAt(i);

					switch (mode)
					{
						case 0:
							{
								if (c == '>')
								{
									tag.End = i + 1;
									mode++;
								}
								break;
							}
						case 1:
							{
								if (c == '<')
								{
									tag.Start = i;
									mode++;
								}
								break;
							}
					}
				}

				if (mode != 2)
					return null;

				tag.Text = textArea.Document.GetText(tag.Start, tag.Length);

				return tag;
			}

			/// <summary>
			/// Scans forward from offset for '&lt;' and then '&gt;'; Text includes both brackets.
			/// </summary>
			public static Tag GetNext(ICSharpCode.TextEditor.TextArea textArea, int offset)
			{
				var tag = new Tag();
				int mode = 0;
				for (int i = offset; mode < 2 && i < textArea.Document.TextContent.Length; i++)
				{
					char c = textArea.Document.GetCharAt(i);

					switch (mode)
					{
						case 0:
							{
								if (c == '<')
								{
									tag.Start = i;
									mode++;
								}
								break;
							}
						case 1:
							{
								if (c == '>')
								{
									tag.End = i + 1;
									mode++;
								}
								break;
							}
					}
				}

				if (mode != 2)
					return null;

				tag.Text = textArea.Document.GetText(tag.Start, tag.Length);

				return tag;
			}

			/// <summary>
			/// Returns the quoted value, with the closing quote matching the opening one, and null
			/// unless exactly one match is found.
			/// </summary>
			public string GetAttribute(string attribute)
			{
				var re = new Regex(attribute + @"\s*=\s*(?<quote>['""])(?<value>.*?)\k<quote>", RegexOptions.IgnoreCase);
				var matches = re.Matches(Text);
				if (matches == null)
					return null;
				if (matches.Count != 1)
					return null;
				var match = matches[0];
				if (match == null)
					return null;
				return match.Groups["value"].Value;
			}

			/// <summary>
			/// Returns null for a group that did not take part, which marks the optional anchor
			/// tags as absent.
			/// </summary>
			public static Tag FromGroup(Group group)
			{
				if (!group.Success)
					return null;

				var tag = new Tag();
				tag.Start = group.Index;
				tag.Length = group.Length;
				tag.Text = group.Value;
				return tag;
			}
		}

		private class HeadingMatch
		{
			public int Index { get; set; }
			public Match Match { get; set; }
			public int Level { get; set; }

			public string Anchor
			{
				// For index 7 this gives "heading0007".
				get { return AnchorNamePrefix + Index.ToString("0000"); }
			}

			public HeadingMatch(int index, Match match, int level)
			{
				Index = index;
				Match = match;
				Level = level;
			}
		}
	}

}
