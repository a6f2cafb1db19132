/*
 * Previews a Document's text as HTML in a WebBrowser control. Reload builds the page from
 * Document.Text, adding a base element so relative links resolve against the file's folder and a
 * script that restores the last scroll position. It then sets Loading and hands the markup to the
 * control. HandleDocumentCompleted re-applies the scroll and clears Loading once the control is
 * idle. While Loading is set, the tab shows " ( loading )" and table-of-contents requests are
 * answered with IsLoading.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace BobBuilder
{
  internal partial class Browser : ContentBase
  {

    public                    Browser()
      {
      InitializeComponent();

      // hook-up event handlers
      _Control.Navigating         += new WebBrowserNavigatingEventHandler(HandleNavigating);
      _Control.DocumentCompleted  += new WebBrowserDocumentCompletedEventHandler(HandleDocumentCompleted);
      }

    public                    Browser(Document doc) : this()
      {
      Document = doc;
      Reload();
      }

    protected override void    HandleTextChanged (object sender, Command.TextChanged command)
      {
      if(Document != null && Document.Id == command.Document.Id) Reload();
      }

    protected override void    HandleRefreshAll (object sender, Command.RefreshAll command)
      {
      Reload();
      }

    protected override void    HandleGetTableOfContents (object sender, Command.GetTableOfContents command)
      {
      // This pane answers only for its own document and only if no other pane has already set OK.
      if(Document == null || Document.Id != command.Document.Id  ) return;
      if(command.OK) return;
      if(_Loading) {command.IsLoading = true; return;}

      // The table of contents returned is a fixed heading.
      command.TOC = "<h2>Table of Contents</h2>";
      command.OK = true;
      }

    protected override string TabTextDecoration
      {
      get
        {
        return Loading ? " ( loading )" : string.Empty;
        }
      }

    Point ScrollPosition {get {return _ScrollPosition;}}
    int ScrollPositionX {get {return _ScrollPosition.X;} set {_ScrollPosition.X = value;}}
    int ScrollPositionY {get {return _ScrollPosition.Y;} set {_ScrollPosition.Y = value;}}
    bool        _Loading;
    /// <summary>
    /// Setting Loading rebuilds the caption, so the loading decoration appears and clears with the
    /// flag.
    /// </summary>
    bool   Loading {get {return _Loading;} set {_Loading = value; UpdateTabText();}}

    void Reload()
      {
      // The scroll position is captured before DocumentText replaces the page.
      SaveScrollPosition();

      string html = Document.Text;

      #region Force local folder links to be ABSized to the local path
      if(!string.IsNullOrEmpty(Document.Filepath))
        {
        string path = Path.GetDirectoryName(Document.Filepath);
        html = _Head.Replace(html, "${head}\n<base href=\"file://" + path + "\\\" />\n");
        }
      #endregion
      #region Replace the current position so the browser is in a similar state
      // Either non-zero coordinate makes the OR non-zero (for example 0 | 120 = 120), so a page
      // scrolled only vertically is still restored. string.Replace inserts the script before every
      // "</body>", matched case-sensitively.
      if((ScrollPositionX | ScrollPositionY) != 0)
        {
        string script =   "\n\n<script type=\"text/javascript\">\nfunction SetScrollPostition() {\n" +
                         "window.scrollTo( " + ScrollPositionX + ", " + ScrollPositionY + " );\n" +
                        "}\nwindow.onload = SetScrollPostition;\n</script>\n\n";

        html = html.Replace("</body>", script + "</body>");
        }
      #endregion
      Loading = true;
      _Control.DocumentText = html;
      }

    void                       SaveScrollPosition()
      {
      // During a load the control may still hold the old or a partial page, so the previously
      // saved position is kept.
      if(Loading) return;

      HtmlDocument doc = _Control.Document; 
      if(doc == null) return;

      // IE doesn't fill in the window.data.scrollXXX; but it does fill in the docBody.scrollXXX items
      HtmlElement docBody = doc.Body;
      if(docBody == null) return;
      // Only a non-zero position overwrites the saved values; a page scrolled to the top leaves
      // the earlier values in place.
      if((docBody.ScrollLeft | docBody.ScrollTop) != 0)
        {
        ScrollPositionX = docBody.ScrollLeft;
        ScrollPositionY = docBody.ScrollTop;
        return;
        }

      // FireFox2 and other browsers would use this API, but not IE6 or IE7
      HtmlElementCollection col = doc.GetElementsByTagName("HTML");
      if(col        == null) return;
      if(col.Count  == 0   ) return;
      HtmlElement  html = col[0];
      if(html       == null) return;
      if((html.ScrollLeft | html.ScrollTop) != 0)
        {
        ScrollPositionX = html.ScrollLeft;
        ScrollPositionY = html.ScrollTop ;
        }
      }

    Point _ScrollPosition = new Point(0,0);

    void HandleNavigating        (object sender, WebBrowserNavigatingEventArgs e)
      {
      }

    void HandleDocumentCompleted (object sender, WebBrowserDocumentCompletedEventArgs e)
      {
      // Applies the saved position directly, in addition to the onload script injected by Reload.
      if((ScrollPositionX | ScrollPositionY) != 0) {_Control.Document.Window.ScrollTo(ScrollPosition);}

      // Need to test _Control.IsBusy here instead of using e.Url (because tha latter doesn't update on first document load).
      Loading = _Control.IsBusy;
      }

    private static Regex _Head = new Regex(@"(?<head><\s*head[^>]*>)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    }
}
