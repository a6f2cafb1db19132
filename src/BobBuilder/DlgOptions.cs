/*
 * Lets the user edit application options and text-editor settings in a two-tab dialog. On load it
 * copies the global options in Glob.Options and the EditorProperties object into the controls. On
 * OK it writes the controls back, saves the global options and hands EditorProperties to Glob. The
 * caller must set EditorProperties before the dialog loads, because loading and LazyFont both read
 * it. A chosen font is held in _Font until OK, and the last active tab is kept in a static field
 * across instances.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;

namespace BobBuilder
{
	/// <summary>
	/// Summary description for DlgOptions.
	/// </summary>
	class DlgOptions : Form
	{
		/// <summary>
		/// Must be non-null before Load. On OK, btnOk_Click writes into whichever instance this
		/// holds, which after Reset is a fresh one.
		/// </summary>
		public EditorProperties EditorProperties { get; set; }
		/// <summary>
		/// Returns _Font if set, otherwise reads EditorProperties.Font and caches it in _Font.
		/// After a single read, btnOk_Click writes that font back even if the font dialog was
		/// cancelled. Reset_Click does not clear _Font.
		/// </summary>
		private Font LazyFont
		{
			get
			{
				if (_Font == null)
					_Font = EditorProperties.Font;
				return _Font;
			}
			set
			{
				_Font = value;
			}
		}
		private string LineTerminator { get; set; }
		private Encoding Encoding { get; set; }
		private DocumentSelectionMode DocumentSelectionMode { get; set; }

		/// <summary>
		/// Static, so it is shared by every DlgOptions in the process; a new dialog reopens on the
		/// tab last selected in any earlier one.
		/// </summary>
		static int s_ActiveTab = 0;
		/// <summary>
		/// Item type for the MaxHeading combo. ToString supplies the displayed text, so Level 3
		/// shows as "H3".
		/// </summary>
		private class Heading
		{
			public int Level { get; set; }
			public Heading( int level )
			{
				Level = level;
			}
			public override string ToString()
			{
				return "H" + Level;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public DlgOptions()
		{
			InitializeComponent();

			// Lists every IndentStyle value as a boxed enum. This lets LoadFromEditorProperties
			// select by value and lets btnOk_Click cast SelectedItem back.
			foreach ( IndentStyle style in Enum.GetValues( typeof( IndentStyle ) ) )
				IndentStyle.Items.Add( style );

			// Adds levels 1 to 6 at indices 0 to 5, so index = level - 1 in both DlgOptions_Load
			// and btnOk_Click.
			for ( int ii = 1; 7 > ii; ++ii )
				MaxHeading.Items.Add( new Heading( ii ) );

			tabControl1.SelectedIndex = s_ActiveTab;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageMain;
		private System.Windows.Forms.TabPage tabPageEditor;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.CheckBox ShowLineNumbers;
		private System.Windows.Forms.CheckBox AutoInsertCurlyBracket;
		private System.Windows.Forms.CheckBox HideMouseCursor;
		private System.Windows.Forms.CheckBox IsIconBarVisible;
		private System.Windows.Forms.CheckBox AllowCaretBeyondEOL;
		private System.Windows.Forms.CheckBox ShowMatchingBracket;
		private System.Windows.Forms.CheckBox CutCopyWholeLine;
		private System.Windows.Forms.CheckBox UseAntiAliasedFont;
		private System.Windows.Forms.CheckBox MouseWheelScrollDown;
		private System.Windows.Forms.CheckBox MouseWheelTextZoom;
		private System.Windows.Forms.CheckBox LineViewFullRow;
		private System.Windows.Forms.CheckBox ShowInvalidLines;
		private System.Windows.Forms.CheckBox ShowSpaces;
		private System.Windows.Forms.CheckBox ShowTabs;
		private System.Windows.Forms.CheckBox ShowEOLMarker;
		private System.Windows.Forms.CheckBox ConvertTabsToSpaces;
		private System.Windows.Forms.CheckBox ShowHorizontalRuler;
		private System.Windows.Forms.CheckBox ShowVerticalRuler;
		private System.Windows.Forms.CheckBox EnableFolding;
		private System.Windows.Forms.ComboBox IndentStyle;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox UseCustomLine;
		private System.Windows.Forms.NumericUpDown TabIndent;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown IndentationSize;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown VerticalRulerRow;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox OpenBrowserOnSecondMonitor;
		private System.Windows.Forms.CheckBox OpenLastFileAtLaunch;
		private System.Drawing.Font _Font;
		private System.Windows.Forms.Button btnFont;
		private System.Windows.Forms.Button Reset;
		private System.Windows.Forms.CheckBox DownloadTemplate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox MaxHeading;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox PreLang;

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgOptions));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageMain = new System.Windows.Forms.TabPage();
            this.label5 = new System.Windows.Forms.Label();
            this.MaxHeading = new System.Windows.Forms.ComboBox();
            this.DownloadTemplate = new System.Windows.Forms.CheckBox();
            this.OpenLastFileAtLaunch = new System.Windows.Forms.CheckBox();
            this.OpenBrowserOnSecondMonitor = new System.Windows.Forms.CheckBox();
            this.tabPageEditor = new System.Windows.Forms.TabPage();
            this.Reset = new System.Windows.Forms.Button();
            this.btnFont = new System.Windows.Forms.Button();
            this.VerticalRulerRow = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.IndentationSize = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.TabIndent = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.UseCustomLine = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.IndentStyle = new System.Windows.Forms.ComboBox();
            this.EnableFolding = new System.Windows.Forms.CheckBox();
            this.ShowVerticalRuler = new System.Windows.Forms.CheckBox();
            this.ShowHorizontalRuler = new System.Windows.Forms.CheckBox();
            this.ConvertTabsToSpaces = new System.Windows.Forms.CheckBox();
            this.ShowEOLMarker = new System.Windows.Forms.CheckBox();
            this.ShowTabs = new System.Windows.Forms.CheckBox();
            this.ShowSpaces = new System.Windows.Forms.CheckBox();
            this.ShowInvalidLines = new System.Windows.Forms.CheckBox();
            this.LineViewFullRow = new System.Windows.Forms.CheckBox();
            this.MouseWheelTextZoom = new System.Windows.Forms.CheckBox();
            this.MouseWheelScrollDown = new System.Windows.Forms.CheckBox();
            this.UseAntiAliasedFont = new System.Windows.Forms.CheckBox();
            this.CutCopyWholeLine = new System.Windows.Forms.CheckBox();
            this.ShowMatchingBracket = new System.Windows.Forms.CheckBox();
            this.AllowCaretBeyondEOL = new System.Windows.Forms.CheckBox();
            this.IsIconBarVisible = new System.Windows.Forms.CheckBox();
            this.HideMouseCursor = new System.Windows.Forms.CheckBox();
            this.AutoInsertCurlyBracket = new System.Windows.Forms.CheckBox();
            this.ShowLineNumbers = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.PreLang = new System.Windows.Forms.TextBox();
            this.tabControl1.SuspendLayout();
            this.tabPageMain.SuspendLayout();
            this.tabPageEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VerticalRulerRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IndentationSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TabIndent)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPageMain);
            this.tabControl1.Controls.Add(this.tabPageEditor);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(498, 581);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // tabPageMain
            // 
            this.tabPageMain.Controls.Add(this.PreLang);
            this.tabPageMain.Controls.Add(this.label6);
            this.tabPageMain.Controls.Add(this.label5);
            this.tabPageMain.Controls.Add(this.MaxHeading);
            this.tabPageMain.Controls.Add(this.DownloadTemplate);
            this.tabPageMain.Controls.Add(this.OpenLastFileAtLaunch);
            this.tabPageMain.Controls.Add(this.OpenBrowserOnSecondMonitor);
            this.tabPageMain.Location = new System.Drawing.Point(4, 22);
            this.tabPageMain.Name = "tabPageMain";
            this.tabPageMain.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMain.Size = new System.Drawing.Size(490, 555);
            this.tabPageMain.TabIndex = 0;
            this.tabPageMain.Text = "Main";
            this.tabPageMain.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(23, 153);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(238, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Max Heading level included in Table Of Contents";
            // 
            // MaxHeading
            // 
            this.MaxHeading.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MaxHeading.FormattingEnabled = true;
            this.MaxHeading.Location = new System.Drawing.Point(292, 150);
            this.MaxHeading.Name = "MaxHeading";
            this.MaxHeading.Size = new System.Drawing.Size(66, 21);
            this.MaxHeading.TabIndex = 3;
            // 
            // DownloadTemplate
            // 
            this.DownloadTemplate.AutoSize = true;
            this.DownloadTemplate.Location = new System.Drawing.Point(26, 112);
            this.DownloadTemplate.Name = "DownloadTemplate";
            this.DownloadTemplate.Size = new System.Drawing.Size(289, 17);
            this.DownloadTemplate.TabIndex = 2;
            this.DownloadTemplate.Text = "Download template from CodeProject for new document";
            this.DownloadTemplate.UseVisualStyleBackColor = true;
            // 
            // OpenLastFileAtLaunch
            // 
            this.OpenLastFileAtLaunch.AutoSize = true;
            this.OpenLastFileAtLaunch.Location = new System.Drawing.Point(26, 24);
            this.OpenLastFileAtLaunch.Name = "OpenLastFileAtLaunch";
            this.OpenLastFileAtLaunch.Size = new System.Drawing.Size(134, 17);
            this.OpenLastFileAtLaunch.TabIndex = 1;
            this.OpenLastFileAtLaunch.Text = "Open last file at launch";
            this.OpenLastFileAtLaunch.UseVisualStyleBackColor = true;
            // 
            // OpenBrowserOnSecondMonitor
            // 
            this.OpenBrowserOnSecondMonitor.AutoSize = true;
            this.OpenBrowserOnSecondMonitor.Location = new System.Drawing.Point(26, 67);
            this.OpenBrowserOnSecondMonitor.Name = "OpenBrowserOnSecondMonitor";
            this.OpenBrowserOnSecondMonitor.Size = new System.Drawing.Size(182, 17);
            this.OpenBrowserOnSecondMonitor.TabIndex = 0;
            this.OpenBrowserOnSecondMonitor.Text = "Open browser on second monitor";
            this.OpenBrowserOnSecondMonitor.UseVisualStyleBackColor = true;
            // 
            // tabPageEditor
            // 
            this.tabPageEditor.Controls.Add(this.Reset);
            this.tabPageEditor.Controls.Add(this.btnFont);
            this.tabPageEditor.Controls.Add(this.VerticalRulerRow);
            this.tabPageEditor.Controls.Add(this.label4);
            this.tabPageEditor.Controls.Add(this.IndentationSize);
            this.tabPageEditor.Controls.Add(this.label3);
            this.tabPageEditor.Controls.Add(this.TabIndent);
            this.tabPageEditor.Controls.Add(this.label2);
            this.tabPageEditor.Controls.Add(this.UseCustomLine);
            this.tabPageEditor.Controls.Add(this.label1);
            this.tabPageEditor.Controls.Add(this.IndentStyle);
            this.tabPageEditor.Controls.Add(this.EnableFolding);
            this.tabPageEditor.Controls.Add(this.ShowVerticalRuler);
            this.tabPageEditor.Controls.Add(this.ShowHorizontalRuler);
            this.tabPageEditor.Controls.Add(this.ConvertTabsToSpaces);
            this.tabPageEditor.Controls.Add(this.ShowEOLMarker);
            this.tabPageEditor.Controls.Add(this.ShowTabs);
            this.tabPageEditor.Controls.Add(this.ShowSpaces);
            this.tabPageEditor.Controls.Add(this.ShowInvalidLines);
            this.tabPageEditor.Controls.Add(this.LineViewFullRow);
            this.tabPageEditor.Controls.Add(this.MouseWheelTextZoom);
            this.tabPageEditor.Controls.Add(this.MouseWheelScrollDown);
            this.tabPageEditor.Controls.Add(this.UseAntiAliasedFont);
            this.tabPageEditor.Controls.Add(this.CutCopyWholeLine);
            this.tabPageEditor.Controls.Add(this.ShowMatchingBracket);
            this.tabPageEditor.Controls.Add(this.AllowCaretBeyondEOL);
            this.tabPageEditor.Controls.Add(this.IsIconBarVisible);
            this.tabPageEditor.Controls.Add(this.HideMouseCursor);
            this.tabPageEditor.Controls.Add(this.AutoInsertCurlyBracket);
            this.tabPageEditor.Controls.Add(this.ShowLineNumbers);
            this.tabPageEditor.Location = new System.Drawing.Point(4, 22);
            this.tabPageEditor.Name = "tabPageEditor";
            this.tabPageEditor.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageEditor.Size = new System.Drawing.Size(490, 555);
            this.tabPageEditor.TabIndex = 1;
            this.tabPageEditor.Text = "Editor";
            this.tabPageEditor.UseVisualStyleBackColor = true;
            // 
            // Reset
            // 
            this.Reset.Location = new System.Drawing.Point(160, 501);
            this.Reset.Name = "Reset";
            this.Reset.Size = new System.Drawing.Size(170, 23);
            this.Reset.TabIndex = 29;
            this.Reset.Text = "Reset to defaults !";
            this.Reset.UseVisualStyleBackColor = true;
            this.Reset.Click += new System.EventHandler(this.Reset_Click);
            // 
            // btnFont
            // 
            this.btnFont.Location = new System.Drawing.Point(338, 184);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(75, 23);
            this.btnFont.TabIndex = 28;
            this.btnFont.Text = "Font";
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new System.EventHandler(this.Font_Click);
            // 
            // VerticalRulerRow
            // 
            this.VerticalRulerRow.Location = new System.Drawing.Point(338, 85);
            this.VerticalRulerRow.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.VerticalRulerRow.Name = "VerticalRulerRow";
            this.VerticalRulerRow.Size = new System.Drawing.Size(146, 20);
            this.VerticalRulerRow.TabIndex = 27;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(226, 87);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 13);
            this.label4.TabIndex = 26;
            this.label4.Text = "VerticalRulerRow";
            // 
            // IndentationSize
            // 
            this.IndentationSize.Location = new System.Drawing.Point(338, 59);
            this.IndentationSize.Name = "IndentationSize";
            this.IndentationSize.Size = new System.Drawing.Size(146, 20);
            this.IndentationSize.TabIndex = 25;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(226, 61);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 24;
            this.label3.Text = "IndentationSize";
            // 
            // TabIndent
            // 
            this.TabIndent.Location = new System.Drawing.Point(338, 33);
            this.TabIndent.Name = "TabIndent";
            this.TabIndent.Size = new System.Drawing.Size(146, 20);
            this.TabIndent.TabIndex = 23;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(226, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 13);
            this.label2.TabIndex = 22;
            this.label2.Text = "Tab indent";
            // 
            // UseCustomLine
            // 
            this.UseCustomLine.AutoSize = true;
            this.UseCustomLine.Location = new System.Drawing.Point(6, 443);
            this.UseCustomLine.Name = "UseCustomLine";
            this.UseCustomLine.Size = new System.Drawing.Size(100, 17);
            this.UseCustomLine.TabIndex = 21;
            this.UseCustomLine.Text = "UseCustomLine";
            this.UseCustomLine.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(226, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "IndentStyle";
            // 
            // IndentStyle
            // 
            this.IndentStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.IndentStyle.FormattingEnabled = true;
            this.IndentStyle.Location = new System.Drawing.Point(338, 6);
            this.IndentStyle.Name = "IndentStyle";
            this.IndentStyle.Size = new System.Drawing.Size(146, 21);
            this.IndentStyle.TabIndex = 19;
            // 
            // EnableFolding
            // 
            this.EnableFolding.AutoSize = true;
            this.EnableFolding.Location = new System.Drawing.Point(6, 420);
            this.EnableFolding.Name = "EnableFolding";
            this.EnableFolding.Size = new System.Drawing.Size(93, 17);
            this.EnableFolding.TabIndex = 18;
            this.EnableFolding.Text = "EnableFolding";
            this.EnableFolding.UseVisualStyleBackColor = true;
            // 
            // ShowVerticalRuler
            // 
            this.ShowVerticalRuler.AutoSize = true;
            this.ShowVerticalRuler.Location = new System.Drawing.Point(6, 397);
            this.ShowVerticalRuler.Name = "ShowVerticalRuler";
            this.ShowVerticalRuler.Size = new System.Drawing.Size(113, 17);
            this.ShowVerticalRuler.TabIndex = 17;
            this.ShowVerticalRuler.Text = "ShowVerticalRuler";
            this.ShowVerticalRuler.UseVisualStyleBackColor = true;
            // 
            // ShowHorizontalRuler
            // 
            this.ShowHorizontalRuler.AutoSize = true;
            this.ShowHorizontalRuler.Location = new System.Drawing.Point(6, 374);
            this.ShowHorizontalRuler.Name = "ShowHorizontalRuler";
            this.ShowHorizontalRuler.Size = new System.Drawing.Size(125, 17);
            this.ShowHorizontalRuler.TabIndex = 16;
            this.ShowHorizontalRuler.Text = "ShowHorizontalRuler";
            this.ShowHorizontalRuler.UseVisualStyleBackColor = true;
            // 
            // ConvertTabsToSpaces
            // 
            this.ConvertTabsToSpaces.AutoSize = true;
            this.ConvertTabsToSpaces.Location = new System.Drawing.Point(6, 351);
            this.ConvertTabsToSpaces.Name = "ConvertTabsToSpaces";
            this.ConvertTabsToSpaces.Size = new System.Drawing.Size(136, 17);
            this.ConvertTabsToSpaces.TabIndex = 15;
            this.ConvertTabsToSpaces.Text = "ConvertTabsToSpaces";
            this.ConvertTabsToSpaces.UseVisualStyleBackColor = true;
            // 
            // ShowEOLMarker
            // 
            this.ShowEOLMarker.AutoSize = true;
            this.ShowEOLMarker.Location = new System.Drawing.Point(6, 328);
            this.ShowEOLMarker.Name = "ShowEOLMarker";
            this.ShowEOLMarker.Size = new System.Drawing.Size(107, 17);
            this.ShowEOLMarker.TabIndex = 14;
            this.ShowEOLMarker.Text = "ShowEOLMarker";
            this.ShowEOLMarker.UseVisualStyleBackColor = true;
            // 
            // ShowTabs
            // 
            this.ShowTabs.AutoSize = true;
            this.ShowTabs.Location = new System.Drawing.Point(6, 305);
            this.ShowTabs.Name = "ShowTabs";
            this.ShowTabs.Size = new System.Drawing.Size(77, 17);
            this.ShowTabs.TabIndex = 13;
            this.ShowTabs.Text = "ShowTabs";
            this.ShowTabs.UseVisualStyleBackColor = true;
            // 
            // ShowSpaces
            // 
            this.ShowSpaces.AutoSize = true;
            this.ShowSpaces.Location = new System.Drawing.Point(6, 282);
            this.ShowSpaces.Name = "ShowSpaces";
            this.ShowSpaces.Size = new System.Drawing.Size(89, 17);
            this.ShowSpaces.TabIndex = 12;
            this.ShowSpaces.Text = "ShowSpaces";
            this.ShowSpaces.UseVisualStyleBackColor = true;
            // 
            // ShowInvalidLines
            // 
            this.ShowInvalidLines.AutoSize = true;
            this.ShowInvalidLines.Location = new System.Drawing.Point(6, 259);
            this.ShowInvalidLines.Name = "ShowInvalidLines";
            this.ShowInvalidLines.Size = new System.Drawing.Size(109, 17);
            this.ShowInvalidLines.TabIndex = 11;
            this.ShowInvalidLines.Text = "ShowInvalidLines";
            this.ShowInvalidLines.UseVisualStyleBackColor = true;
            // 
            // LineViewFullRow
            // 
            this.LineViewFullRow.AutoSize = true;
            this.LineViewFullRow.Location = new System.Drawing.Point(6, 236);
            this.LineViewFullRow.Name = "LineViewFullRow";
            this.LineViewFullRow.Size = new System.Drawing.Size(107, 17);
            this.LineViewFullRow.TabIndex = 10;
            this.LineViewFullRow.Text = "LineViewFullRow";
            this.LineViewFullRow.UseVisualStyleBackColor = true;
            // 
            // MouseWheelTextZoom
            // 
            this.MouseWheelTextZoom.AutoSize = true;
            this.MouseWheelTextZoom.Location = new System.Drawing.Point(6, 213);
            this.MouseWheelTextZoom.Name = "MouseWheelTextZoom";
            this.MouseWheelTextZoom.Size = new System.Drawing.Size(137, 17);
            this.MouseWheelTextZoom.TabIndex = 9;
            this.MouseWheelTextZoom.Text = "MouseWheelTextZoom";
            this.MouseWheelTextZoom.UseVisualStyleBackColor = true;
            // 
            // MouseWheelScrollDown
            // 
            this.MouseWheelScrollDown.AutoSize = true;
            this.MouseWheelScrollDown.Location = new System.Drawing.Point(6, 190);
            this.MouseWheelScrollDown.Name = "MouseWheelScrollDown";
            this.MouseWheelScrollDown.Size = new System.Drawing.Size(143, 17);
            this.MouseWheelScrollDown.TabIndex = 8;
            this.MouseWheelScrollDown.Text = "MouseWheelScrollDown";
            this.MouseWheelScrollDown.UseVisualStyleBackColor = true;
            // 
            // UseAntiAliasedFont
            // 
            this.UseAntiAliasedFont.AutoSize = true;
            this.UseAntiAliasedFont.Location = new System.Drawing.Point(6, 167);
            this.UseAntiAliasedFont.Name = "UseAntiAliasedFont";
            this.UseAntiAliasedFont.Size = new System.Drawing.Size(118, 17);
            this.UseAntiAliasedFont.TabIndex = 7;
            this.UseAntiAliasedFont.Text = "UseAntiAliasedFont";
            this.UseAntiAliasedFont.UseVisualStyleBackColor = true;
            // 
            // CutCopyWholeLine
            // 
            this.CutCopyWholeLine.AutoSize = true;
            this.CutCopyWholeLine.Location = new System.Drawing.Point(6, 144);
            this.CutCopyWholeLine.Name = "CutCopyWholeLine";
            this.CutCopyWholeLine.Size = new System.Drawing.Size(117, 17);
            this.CutCopyWholeLine.TabIndex = 6;
            this.CutCopyWholeLine.Text = "CutCopyWholeLine";
            this.CutCopyWholeLine.UseVisualStyleBackColor = true;
            // 
            // ShowMatchingBracket
            // 
            this.ShowMatchingBracket.AutoSize = true;
            this.ShowMatchingBracket.Location = new System.Drawing.Point(6, 121);
            this.ShowMatchingBracket.Name = "ShowMatchingBracket";
            this.ShowMatchingBracket.Size = new System.Drawing.Size(134, 17);
            this.ShowMatchingBracket.TabIndex = 5;
            this.ShowMatchingBracket.Text = "ShowMatchingBracket";
            this.ShowMatchingBracket.UseVisualStyleBackColor = true;
            // 
            // AllowCaretBeyondEOL
            // 
            this.AllowCaretBeyondEOL.AutoSize = true;
            this.AllowCaretBeyondEOL.Location = new System.Drawing.Point(6, 75);
            this.AllowCaretBeyondEOL.Name = "AllowCaretBeyondEOL";
            this.AllowCaretBeyondEOL.Size = new System.Drawing.Size(133, 17);
            this.AllowCaretBeyondEOL.TabIndex = 4;
            this.AllowCaretBeyondEOL.Text = "AllowCaretBeyondEOL";
            this.AllowCaretBeyondEOL.UseVisualStyleBackColor = true;
            // 
            // IsIconBarVisible
            // 
            this.IsIconBarVisible.AutoSize = true;
            this.IsIconBarVisible.Location = new System.Drawing.Point(6, 52);
            this.IsIconBarVisible.Name = "IsIconBarVisible";
            this.IsIconBarVisible.Size = new System.Drawing.Size(101, 17);
            this.IsIconBarVisible.TabIndex = 3;
            this.IsIconBarVisible.Text = "IsIconBarVisible";
            this.IsIconBarVisible.UseVisualStyleBackColor = true;
            // 
            // HideMouseCursor
            // 
            this.HideMouseCursor.AutoSize = true;
            this.HideMouseCursor.Location = new System.Drawing.Point(6, 29);
            this.HideMouseCursor.Name = "HideMouseCursor";
            this.HideMouseCursor.Size = new System.Drawing.Size(110, 17);
            this.HideMouseCursor.TabIndex = 2;
            this.HideMouseCursor.Text = "HideMouseCursor";
            this.HideMouseCursor.UseVisualStyleBackColor = true;
            // 
            // AutoInsertCurlyBracket
            // 
            this.AutoInsertCurlyBracket.AutoSize = true;
            this.AutoInsertCurlyBracket.Location = new System.Drawing.Point(6, 98);
            this.AutoInsertCurlyBracket.Name = "AutoInsertCurlyBracket";
            this.AutoInsertCurlyBracket.Size = new System.Drawing.Size(134, 17);
            this.AutoInsertCurlyBracket.TabIndex = 1;
            this.AutoInsertCurlyBracket.Text = "AutoInsertCurlyBracket";
            this.AutoInsertCurlyBracket.UseVisualStyleBackColor = true;
            // 
            // ShowLineNumbers
            // 
            this.ShowLineNumbers.AutoSize = true;
            this.ShowLineNumbers.Location = new System.Drawing.Point(6, 6);
            this.ShowLineNumbers.Name = "ShowLineNumbers";
            this.ShowLineNumbers.Size = new System.Drawing.Size(115, 17);
            this.ShowLineNumbers.TabIndex = 0;
            this.ShowLineNumbers.Text = "ShowLineNumbers";
            this.ShowLineNumbers.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(435, 599);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(354, 599);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(23, 201);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(174, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Language in <pre lang=\"XXX\"> tag";
            // 
            // PreLang
            // 
            this.PreLang.Location = new System.Drawing.Point(215, 198);
            this.PreLang.Name = "PreLang";
            this.PreLang.Size = new System.Drawing.Size(143, 20);
            this.PreLang.TabIndex = 6;
            // 
            // DlgOptions
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(522, 634);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DlgOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.Load += new System.EventHandler(this.DlgOptions_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPageMain.ResumeLayout(false);
            this.tabPageMain.PerformLayout();
            this.tabPageEditor.ResumeLayout(false);
            this.tabPageEditor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VerticalRulerRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IndentationSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TabIndent)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Records each tab change so the next dialog opens on the same tab.
		/// </summary>
		private void tabControl1_Selected(object sender, TabControlEventArgs e)
		{
			s_ActiveTab = e.TabPageIndex;
		}

		/// <summary>
		/// The font dialog starts from LazyFont. Only OK replaces _Font, and nothing reaches
		/// EditorProperties until btnOk_Click.
		/// </summary>
		private void Font_Click(object sender, EventArgs e)
		{
			using (FontDialog fontDialog = new FontDialog())
			{
				fontDialog.Font = LazyFont;

				if (System.Windows.Forms.DialogResult.OK == fontDialog.ShowDialog(this))
					_Font = fontDialog.Font;
			}
		}

		/// <summary>
		/// Replaces EditorProperties with a new instance holding that class's defaults and refills
		/// the Editor tab. Main-tab controls and Glob.Options are untouched, and nothing is stored
		/// until OK.
		/// </summary>
		private void Reset_Click(object sender, EventArgs e)
		{
			EditorProperties = new EditorProperties();
			LoadFromEditorProperties();
		}

		// On call dialog
		private void DlgOptions_Load( object sender, EventArgs e )
		{
			OpenLastFileAtLaunch.Checked = Glob.Options.OpenLastFileAtLaunch;
			OpenBrowserOnSecondMonitor.Checked = Glob.Options.OpenBrowserOnSecondMonitor;
			DownloadTemplate.Checked = Glob.Options.DownloadTemplate;
			// Maps level to index, e.g. 3 becomes index 2, showing "H3". A stored 0 gives -1,
			// meaning no selection; values above 6 make SelectedIndex throw
			// ArgumentOutOfRangeException.
			MaxHeading.SelectedIndex = Glob.Options.MaxHeadingForTableOfContents - 1;
			PreLang.Text = Glob.Options.PreLang;
			
			LoadFromEditorProperties();
		}

		/// <summary>
		/// Copies editor settings into the Editor-tab controls, but not the font. The NumericUpDown
		/// assignments throw ArgumentOutOfRangeException outside each control's range: 0 to 1000
		/// for VerticalRulerRow, and the default 0 to 100 for the other two.
		/// </summary>
		private void LoadFromEditorProperties()
		{
			ShowLineNumbers.Checked = EditorProperties.ShowLineNumbers;
			HideMouseCursor.Checked = EditorProperties.HideMouseCursor;
			IsIconBarVisible.Checked = EditorProperties.IsIconBarVisible;
			AllowCaretBeyondEOL.Checked = EditorProperties.AllowCaretBeyondEOL;
			AutoInsertCurlyBracket.Checked = EditorProperties.AutoInsertCurlyBracket;
			ShowMatchingBracket.Checked = EditorProperties.ShowMatchingBracket;
			CutCopyWholeLine.Checked = EditorProperties.CutCopyWholeLine;
			UseAntiAliasedFont.Checked = EditorProperties.UseAntiAliasedFont;
			MouseWheelScrollDown.Checked = EditorProperties.MouseWheelScrollDown;
			MouseWheelTextZoom.Checked = EditorProperties.MouseWheelTextZoom;
			// Collapses LineViewerStyle to a bool: FullRow is checked, and any other style is
			// unchecked.
			LineViewFullRow.Checked = EditorProperties.LineViewerStyle == LineViewerStyle.FullRow;
			ShowInvalidLines.Checked = EditorProperties.ShowInvalidLines;
			ShowSpaces.Checked = EditorProperties.ShowSpaces;
			ShowTabs.Checked = EditorProperties.ShowTabs;
			ShowEOLMarker.Checked = EditorProperties.ShowEOLMarker;
			ConvertTabsToSpaces.Checked = EditorProperties.ConvertTabsToSpaces;
			ShowHorizontalRuler.Checked = EditorProperties.ShowHorizontalRuler;
			ShowVerticalRuler.Checked = EditorProperties.ShowVerticalRuler;
			EnableFolding.Checked = EditorProperties.EnableFolding;
			UseCustomLine.Checked = EditorProperties.UseCustomLine;
			IndentStyle.SelectedItem = EditorProperties.IndentStyle;
			TabIndent.Value = EditorProperties.TabIndent;
			IndentationSize.Value = EditorProperties.IndentationSize;
			VerticalRulerRow.Value = EditorProperties.VerticalRulerRow;
		}

		/// <summary>
		/// Runs before the dialog closes with DialogResult.OK. Global options are written and saved
		/// first. Then EditorProperties is updated in place and published to Glob. This method does
		/// not save the editor settings.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			Glob.Options.OpenLastFileAtLaunch = OpenLastFileAtLaunch.Checked;
			Glob.Options.OpenBrowserOnSecondMonitor = OpenBrowserOnSecondMonitor.Checked;
			Glob.Options.DownloadTemplate = DownloadTemplate.Checked;
			// Inverse of the load mapping: index 2 becomes level 3, and no selection (-1) becomes
			// 0.
			Glob.Options.MaxHeadingForTableOfContents = MaxHeading.SelectedIndex + 1;
			Glob.Options.PreLang = PreLang.Text;
			Glob.SaveOptions();

			// Null only when neither LazyFont nor the font dialog set _Font, so the existing font
			// is kept.
			if ( null != _Font )
				EditorProperties.Font = _Font;
			EditorProperties.ShowLineNumbers = ShowLineNumbers.Checked;
			EditorProperties.HideMouseCursor = HideMouseCursor.Checked;
			EditorProperties.IsIconBarVisible = IsIconBarVisible.Checked;
			EditorProperties.AllowCaretBeyondEOL = AllowCaretBeyondEOL.Checked;
			EditorProperties.AutoInsertCurlyBracket = AutoInsertCurlyBracket.Checked;
			EditorProperties.ShowMatchingBracket = ShowMatchingBracket.Checked;
			EditorProperties.CutCopyWholeLine = CutCopyWholeLine.Checked;
			EditorProperties.UseAntiAliasedFont = UseAntiAliasedFont.Checked;
			EditorProperties.MouseWheelScrollDown = MouseWheelScrollDown.Checked;
			EditorProperties.MouseWheelTextZoom = MouseWheelTextZoom.Checked;
			// Any style other than FullRow that was loaded earlier is written back as None.
			EditorProperties.LineViewerStyle = LineViewFullRow.Checked ? LineViewerStyle.FullRow : LineViewerStyle.None;
			EditorProperties.ShowInvalidLines = ShowInvalidLines.Checked;
			EditorProperties.ShowSpaces = ShowSpaces.Checked;
			EditorProperties.ShowTabs = ShowTabs.Checked;
			EditorProperties.ShowEOLMarker = ShowEOLMarker.Checked;
			EditorProperties.ConvertTabsToSpaces = ConvertTabsToSpaces.Checked;
			EditorProperties.ShowHorizontalRuler = ShowHorizontalRuler.Checked;
			EditorProperties.ShowVerticalRuler = ShowVerticalRuler.Checked;
			EditorProperties.EnableFolding = EnableFolding.Checked;
			EditorProperties.UseCustomLine = UseCustomLine.Checked;
			// The unboxing cast needs an item selected; a null SelectedItem throws
			// NullReferenceException.
			EditorProperties.IndentStyle = (IndentStyle)IndentStyle.SelectedItem;
			// Convert.ToInt32 rounds the decimal; with the default of zero decimal places the
			// values are already whole.
			EditorProperties.TabIndent = Convert.ToInt32( TabIndent.Value );
			EditorProperties.IndentationSize = Convert.ToInt32( IndentationSize.Value );
			EditorProperties.VerticalRulerRow = Convert.ToInt32( VerticalRulerRow.Value );

			// Publishes the object to Glob. After Reset this is the new instance, not the one the
			// caller passed in.
			Glob.EditorProperties = EditorProperties;
		}
	}
}
