using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BobBuilder
{
  internal partial class Browser
    {
    /// <summary> Required designer variable. </summary>
    private IContainer components = null;
    private WebBrowser _Control;
    protected override void Dispose(bool disposing)
      {
      if (disposing && components != null) components.Dispose();
      base.Dispose(disposing);
      }
    private void InitializeComponent()
      {
      this._Control = new WebBrowser();
      base.SuspendLayout();
      this._Control.Dock = DockStyle.Fill;
      this._Control.Location = new Point(0, 0);
      this._Control.MinimumSize = new Size(20, 20);
      this._Control.Name = "_Control";
      this._Control.Size = new Size(284, 264);
      this._Control.TabIndex = 0;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(284, 264);
      base.Controls.Add(this._Control);
      base.Name = "Browser";
      base.TabText = "Browser";
      this.Text = "Browser";
      base.ResumeLayout(false);
      }
    }
}
