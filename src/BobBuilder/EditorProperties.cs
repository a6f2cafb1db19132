/*
 * Editor settings for the ICSharpCode text editor that hide the icon bar and the whitespace and
 * line markers, use Verdana 10 by default, and persist themselves through ISerializable.
 * GetObjectData writes a version tag and each setting under its property name. The serialization
 * constructor reads the same names back into the same properties, so the two lists must stay in
 * step.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Text;
using ICSharpCode.TextEditor.Document;

namespace BobBuilder
{
	/// <summary>
	/// The attribute is still required, because BinaryFormatter rejects types that lack it even
	/// when they implement ISerializable.
	/// </summary>
	[Serializable()]
	class EditorProperties : DefaultTextEditorProperties, ISerializable
	{
		/// <summary>
		/// These defaults apply only to new instances; a deserialized instance takes the listed
		/// settings from the stream instead.
		/// </summary>
		public EditorProperties()
		{
			this.IsIconBarVisible = false;
			this.ShowInvalidLines = false;
			this.ShowSpaces = false;
			this.ShowTabs = false;
			this.ShowEOLMarker = false;
			this.Font = new Font("Verdana", 10.0f);
		}

		#region ISerializable implementation
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// The version tag is written first, and the reading constructor fetches it before any
			// setting.
			info.AddValue("version", 1);
			info.AddValue("AllowCaretBeyondEOL", this.AllowCaretBeyondEOL);
			info.AddValue("AutoInsertCurlyBracket", this.AutoInsertCurlyBracket);
			info.AddValue("BracketMatchingStyle", this.BracketMatchingStyle);
			info.AddValue("ConvertTabsToSpaces", this.ConvertTabsToSpaces);
			info.AddValue("CreateBackupCopy", this.CreateBackupCopy);
			info.AddValue("CutCopyWholeLine", this.CutCopyWholeLine);
			info.AddValue("DocumentSelectionMode", this.DocumentSelectionMode);
			info.AddValue("EnableFolding", this.EnableFolding);
			info.AddValue("Encoding", this.Encoding);
			info.AddValue("Font", this.Font);
			info.AddValue("HideMouseCursor", this.HideMouseCursor);
			info.AddValue("IndentationSize", this.IndentationSize);
			info.AddValue("IndentStyle", this.IndentStyle);
			info.AddValue("IsIconBarVisible", this.IsIconBarVisible);
			info.AddValue("LineTerminator", this.LineTerminator);
			info.AddValue("LineViewerStyle", this.LineViewerStyle);
			info.AddValue("MouseWheelScrollDown", this.MouseWheelScrollDown);
			info.AddValue("MouseWheelTextZoom", this.MouseWheelTextZoom);
			info.AddValue("ShowEOLMarker", this.ShowEOLMarker);
			info.AddValue("ShowHorizontalRuler", this.ShowHorizontalRuler);
			info.AddValue("ShowInvalidLines", this.ShowInvalidLines);
			info.AddValue("ShowLineNumbers", this.ShowLineNumbers);
			info.AddValue("ShowMatchingBracket", this.ShowMatchingBracket);
			info.AddValue("ShowSpaces", this.ShowSpaces);
			info.AddValue("ShowTabs", this.ShowTabs);
			info.AddValue("ShowVerticalRuler", this.ShowVerticalRuler);
			info.AddValue("TabIndent", this.TabIndent);
			info.AddValue("UseAntiAliasedFont", this.UseAntiAliasedFont);
			info.AddValue("UseCustomLine", this.UseCustomLine);
			info.AddValue("VerticalRulerRow", this.VerticalRulerRow);
		}
		/// <summary>
		/// This constructor does not chain to the parameterless one, so the Verdana font and the
		/// hidden markers come from the stream here. Settings not in the list keep whatever the
		/// base constructor sets.
		/// </summary>
		public EditorProperties(SerializationInfo info, StreamingContext context)
		{
			int version = info.GetInt32("version");

			// Each Get call throws if its name is missing from the stream. A setting added here
			// must therefore exist in every stored file, or loading fails and Glob keeps its
			// default instance.
			this.AllowCaretBeyondEOL = info.GetBoolean("AllowCaretBeyondEOL");
			this.AutoInsertCurlyBracket = info.GetBoolean("AutoInsertCurlyBracket");
			// Enums and objects are read through GetValue with their type and a cast, since
			// SerializationInfo has no typed getter for them.
			this.BracketMatchingStyle = (BracketMatchingStyle)info.GetValue("BracketMatchingStyle", typeof(BracketMatchingStyle));
			this.ConvertTabsToSpaces = info.GetBoolean("ConvertTabsToSpaces");
			this.CreateBackupCopy = info.GetBoolean("CreateBackupCopy");
			this.CutCopyWholeLine = info.GetBoolean("CutCopyWholeLine");
			this.DocumentSelectionMode = (DocumentSelectionMode)info.GetValue("DocumentSelectionMode", typeof(DocumentSelectionMode));
			this.EnableFolding = info.GetBoolean("EnableFolding");
			this.Encoding = (System.Text.Encoding)info.GetValue("Encoding", typeof(System.Text.Encoding));
			this.Font = (Font)info.GetValue("Font", typeof(Font));
			this.HideMouseCursor = info.GetBoolean("HideMouseCursor");
			this.IndentationSize = info.GetInt32("IndentationSize");
			this.IndentStyle = (IndentStyle)info.GetValue("IndentStyle", typeof(IndentStyle));
			this.IsIconBarVisible = info.GetBoolean("IsIconBarVisible");
			this.LineTerminator = info.GetString("LineTerminator");
			this.LineViewerStyle = (LineViewerStyle)info.GetValue("LineViewerStyle", typeof(LineViewerStyle));
			this.MouseWheelScrollDown = info.GetBoolean("MouseWheelScrollDown");
			this.MouseWheelTextZoom = info.GetBoolean("MouseWheelTextZoom");
			this.ShowEOLMarker = info.GetBoolean("ShowEOLMarker");
			this.ShowHorizontalRuler = info.GetBoolean("ShowHorizontalRuler");
			this.ShowInvalidLines = info.GetBoolean("ShowInvalidLines");
			this.ShowLineNumbers = info.GetBoolean("ShowLineNumbers");
			this.ShowMatchingBracket = info.GetBoolean("ShowMatchingBracket");
			this.ShowSpaces = info.GetBoolean("ShowSpaces");
			this.ShowTabs = info.GetBoolean("ShowTabs");
			this.ShowVerticalRuler = info.GetBoolean("ShowVerticalRuler");
			this.TabIndent = info.GetInt32("TabIndent");
			this.UseAntiAliasedFont = info.GetBoolean("UseAntiAliasedFont");
			this.UseCustomLine = info.GetBoolean("UseCustomLine");
			this.VerticalRulerRow = info.GetInt32("VerticalRulerRow");
		}
		#endregion

	}
}
