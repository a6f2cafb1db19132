/*
 * Edit pane that binds a text-editor control to a Document and keeps the two in step. A 100 ms
 * Windows Forms timer copies the control's text into Document.Text whenever they differ and posts
 * a TextChanged command. That command makes preview panes reload and this pane mark its caption
 * with " *". Closing happens in two passes: OnClosing cancels the first attempt and posts a Close
 * command, and only when HandleClose sees that command for this document is the real close
 * allowed. CanClose prompts to save a changed document, and the public Edit methods let the main
 * form's menus drive the control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;
using ICSharpCode.TextEditor.Actions;

using BobBuilder.Actions;

namespace BobBuilder
{
  internal class Editor : ContentBase
  {
    public                    Editor()
      {
      InitializeComponent();
      // Captured after the control is created, on the thread building the pane. Later Post calls
      // run their delegates on that context after the current handler returns.
      _UI = SynchronizationContext.Current;

      // Setup the Timer for Idle Detection
      _Timer.Interval = 100;
      _Timer.Tick += new EventHandler(_Timer_Tick);

      // Setup the shared text editor attributes from the persisted Properties
      _Control.TextEditorProperties = Glob.EditorProperties;
      }

    public                    Editor(Document doc) : this()
      {
      // Associate the Document with this Content
      Document   = doc;
      // The control is seeded from the document so the first tick finds both texts equal and
      // raises no TextChanged. The timer starts only after this because every tick reads Document.
      _Control.Text        = Document.Text;

      // Start the Timer now that we're all set up
      _Timer.Start();
      }

    #region Timer
    System.Windows.Forms.Timer _Timer = new System.Windows.Forms.Timer();

    void                       _Timer_Tick (object sender, EventArgs e)
      {
      string text = _Control.Text;
      if(Document == null) return;
      // Unchanged text is skipped, so TextChanged is raised only after an actual edit.
      if(text     == Document.Text) return;
    
      Document.Text = text;

      // Posting runs the command after the tick handler has returned, not inside it.
      _UI.Post(delegate {Controller.Execute(this, new Command.TextChanged(Document));}, null);
      }
    #endregion

    #region Event Handlers
    protected override void HandleCanClose(object sender, Command.CanClose command)
      {
      if(command.Document.Id != Document.Id ) return;

      // An unchanged document closes without a prompt. Yes saves and keeps the pane open only if
      // the save recorded an Exception; No allows the close; Cancel, or dismissing the box, keeps
      // the pane open.
      if(!Document.HasChanged) {command.Cancel = false; return;}

      switch(MessageBox.Show(  "Do you want to save this file?\n\n"
                             + Document.FullName
                             , "File has changed"
                             , MessageBoxButtons.YesNoCancel
                             , MessageBoxIcon.Question))
        {
        case DialogResult.Yes  : Command.Save save = new Command.Save(Document); Controller.Execute(this, save);
                                 command.Cancel    = save.Exception != null; break;
        case DialogResult.No   : command.Cancel    = false;                 break;
        default                : command.Cancel    =  true;                 break;
        }
      }

    bool                       _AllowClose;
    protected override void    OnClosing(CancelEventArgs e)
      {
      base.OnClosing(e);

      // Second pass: HandleClose has set the flag and called Close, so the close goes ahead.
      if(_AllowClose) return;

      // wait for a call to HandleClose() (below), before actually closing this instance.

      e.Cancel = true;
      // The posted Close reaches every pane, so all panes for this document, this one included,
      // close through HandleClose.
      _UI.Post(delegate {Controller.Execute(this, new Command.Close(Document));}, null);
      }

    protected override void HandleClose(object sender, Command.Close command)
      {
      if(command.Document.Id != Document.Id) return;

      // The flag must be set before base.HandleClose calls Close, because Close re-enters
      // OnClosing.
      _AllowClose = true;
      base.HandleClose(sender, command);
      }

    protected override void HandleTextChanged(object sender, Command.TextChanged command)
      {
      if(command.Document.Id != Document.Id ) return;

      UpdateTabText();
      }

    protected override void HandleEditorPropertiesChanged(object sender, Command.EditorPropertiesChanged command)
      {
      // Applies to every editor pane, whatever its document.
      _Control.TextEditorProperties = command.Properties;
      }

    protected override void HandleSetTableOfContents(object sender, Command.SetTableOfContents command)
      {
      if(command.Document.Id != Document.Id) return;

      // Inserting the contents changes the text, so the Document takes it and TextChanged is raised
      // directly; the preview refreshes without waiting for the timer.
      _Control.ExecuteAction(new TableOfContents());
      Document.Text = _Control.Text;
      Controller.Execute(this, new Command.TextChanged(Document));
      }
    #endregion

    #region Event Handlers (called from the main Form menus)
    protected override string TabTextDecoration
      {
      get
        {
        // Unsaved changes show as a trailing " *" in the caption.
        return Document.HasChanged ? " *" : string.Empty;
        }
      }

    public bool          CanEditUndo
      {
      get
        {
        return _Control.Document.UndoStack.CanUndo;
        }
      }

    public bool          CanEditRedo
      {
      get
        {
        return _Control.Document.UndoStack.CanRedo;
        }
      }

    public void EditUndo  () {_Control.Undo      ();}
    public void EditRedo  () {_Control.Redo      ();}
    public void EditCut   () {_Control.ExecuteAction(new Cut   ());}
    public void EditCopy  () {_Control.ExecuteAction(new Copy  ());}
    public void EditPaste () {_Control.ExecuteAction(new Paste ());}
    public void EditDelete() {_Control.ExecuteAction(new Delete());}
    public void EditWrap(string tag              ) {_Control.ExecuteAction(new Wrap(tag        ));}
    public void EditWrap(string open, string close) {_Control.ExecuteAction(new Wrap(open, close));}
    public void Linkify ()
      {
      _Control.ExecuteAction(new BobBuilder.Actions.Linkify());
      }
    public void EditInsert(string text)
      {
      _Control.EditInsert(text);
      }

    public void WindowSplit              () { _Control.Split(); }
    #endregion

    #region Generated Code used by DocumentEditor
    protected override void Dispose(bool disposing)
      {
      if (disposing && (components != null)) components.Dispose();
      // The timer is not held in components, so it is disposed separately.
      if (disposing) _Timer.Dispose();
      base.Dispose(disposing);
      }

    private void InitializeComponent()
      {
      this._Control = new BobBuilder.EditorControl();
      base.SuspendLayout();
      this._Control.Dock = DockStyle.Fill;
      this._Control.Location = new Point(0, 0);
      this._Control.Name = "_Control";
      this._Control.ShowEOLMarkers = true;
      this._Control.ShowSpaces = true;
      this._Control.ShowTabs = true;
      this._Control.ShowVRuler = true;
      this._Control.Size = new Size(284, 264);
      this._Control.TabIndex = 1;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(284, 264);
      base.Controls.Add(this._Control);
      base.Name = "Editor";
      base.TabText = "Editor";
      this.Text = "Editor";
      base.ResumeLayout(false);
      }
    private System.ComponentModel.IContainer components;
    private EditorControl _Control;
    #endregion

    /// <summary>
    /// UI context captured in the constructor and used to post commands from the timer tick and
    /// from OnClosing.
    /// </summary>
    SynchronizationContext _UI;

    }
}
