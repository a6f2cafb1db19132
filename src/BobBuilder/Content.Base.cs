/*
 * Base class for docked panes that each show one Document and react to commands broadcast by
 * Controller. Each instance subscribes to Controller.ExecuteEvent in its constructor and
 * unsubscribes in Dispose. HandleExecuteEvent casts every command to its concrete type and routes
 * it to a virtual handler that derived panes override. Because every pane receives every command,
 * handlers compare the command's Document.Id with their own before acting. The tab caption is
 * rebuilt from Document.Name plus a subclass decoration whenever the Document is set or saved.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;
using ICSharpCode.TextEditor.Document;
using WeifenLuo.WinFormsUI.Docking;

using BobBuilder.Actions;

namespace BobBuilder
{
  internal class ContentBase : DockContent
  {
    public Document            Document
      {
      get
        {
        return _Document;
        }
      // Assigning the Document rebuilds the caption at once, so a derived TabTextDecoration runs
      // inside this setter while the subclass's own fields may still hold their defaults.
      protected set
        {
        _Document = value;
        UpdateTabText();
        }
      }

    public                    ContentBase()
      {
      Controller.ExecuteEvent += new EventHandler<CommandEventArgs>(HandleExecuteEvent);
      }

    #region Member Variables
    Document                   _Document;
    #endregion

    #region Event Handlers
    protected override void    Dispose(bool disposing)
      {
      // Removing the handler stops a disposed pane from receiving further commands.
      Controller.ExecuteEvent -= new EventHandler<CommandEventArgs>(HandleExecuteEvent);
      base.Dispose(disposing);
      }

    void                       HandleExecuteEvent(object sender, CommandEventArgs e)
      {
      try
        {
        // Command ids without a case are ignored. Each case casts e.Command to the type for its
        // id, so a command whose id and type disagree throws and is caught below.
        switch(e.Command.CommandId)
          {
          case Command.CommandId.GetCurrentDocument: HandleGetCurrentDocument(sender, (Command.GetCurrentDocument)e.Command); break;
          case Command.CommandId.SetCurrentDocument: HandleSetCurrentDocument(sender, (Command.SetCurrentDocument)e.Command); break;
          case Command.CommandId.Open: HandleOpen(sender, (Command.Open)e.Command); break;
          case Command.CommandId.Save: HandleSave(sender, (Command.Save)e.Command); break;
          case Command.CommandId.CanClose: HandleCanClose(sender, (Command.CanClose)e.Command); break;
          case Command.CommandId.Close: HandleClose(sender, (Command.Close)e.Command); break;
          case Command.CommandId.TextChanged: HandleTextChanged(sender, (Command.TextChanged)e.Command); break;
          case Command.CommandId.EditorPropertiesChanged: HandleEditorPropertiesChanged(sender, (Command.EditorPropertiesChanged)e.Command); break;
          case Command.CommandId.RefreshAll: HandleRefreshAll(sender, (Command.RefreshAll)e.Command); break;
          case Command.CommandId.GetTableOfContents: HandleGetTableOfContents(sender, (Command.GetTableOfContents)e.Command); break;
          case Command.CommandId.SetTableOfContents: HandleSetTableOfContents(sender, (Command.SetTableOfContents)e.Command); break;
          }
        }
      catch(Exception error)
        {
        // Any handler failure goes to Controller.HandleException with the sender and command text,
        // so it does not propagate back to whoever raised the event.
        string message = "ContentBase: Unexpected error handling command:\n\nSender:\n" + sender + "\n\nCommand:\n" + e.Command;
        Controller.HandleException(e.Command, error, message);
        }
      }

    protected virtual void     HandleGetCurrentDocument (object sender, Command.GetCurrentDocument  command)
      {
      }

    protected virtual void     HandleSetCurrentDocument (object sender, Command.SetCurrentDocument  command)
      {
      // Only an Editor can make a pane current. The pane whose Document.Id matches is then brought
      // to the front of its dock pane, and that may be the Editor itself or another pane for the
      // same document.
      if(!(sender is Editor)) return;
      if(command              == null) return;
      if(command.Document     == null) return;
      if(     Document        == null) return;
      if(base.Pane            == null) return;
      if(command.Document.Id  != Document.Id ) return;
      if(base.Pane.ActiveContent == this) return;

      base.Pane.ActiveContent = this;
      }

    protected virtual void     HandleOpen               (object sender, Command.Open               command)
      {
      }

    protected virtual void     HandleSave               (object sender, Command.Save               command)
      {
      // Saving can clear the changed flag or rename the document, so the caption is rebuilt.
      UpdateTabText();
      }

    protected virtual void     HandleCanClose           (object sender, Command.CanClose           command)
      {
      }

    protected virtual void     HandleClose              (object sender, Command.Close              command)
      {
      // Every pane showing the matching document receives this command and closes.
      if(command.Document.Id == Document.Id) Close();
      }

    protected virtual void     HandleTextChanged        (object sender, Command.TextChanged        command)
      {
      }

    protected virtual void     UpdateTabText            ()
      {
      // For example, "index.html" + " *" gives "index.html *". TabText is only written when the
      // result differs from the current caption.
      string tabText = Document.Name + TabTextDecoration;
      if(TabText != tabText) TabText = tabText;
      }

    protected virtual string   TabTextDecoration
      {
      get
        {
        return string.Empty;
        }
      }

    protected virtual void     HandleEditorPropertiesChanged         (object sender, Command.EditorPropertiesChanged command)
      {
      }

    protected virtual void     HandleRefreshAll          (object sender, Command.RefreshAll          command)
      {
      }

    protected virtual void     HandleGetTableOfContents (object sender, Command.GetTableOfContents command)
      {
      }

    protected virtual void     HandleSetTableOfContents (object sender, Command.SetTableOfContents command)
      {
      }
    #endregion
    }
}
