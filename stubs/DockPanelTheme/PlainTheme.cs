// Stand-in for a DockPanelSuite theme package (none is served here): the library's default parts, with
// a plain strip of clickable tabs that show each content's TabText.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DockPanelTheme
{
	public class PlainTheme : ThemeBase
	{
		public PlainTheme()
		{
			DockPanelExtender standard = new DockPanel().Theme.Extender;
			Extender.AutoHideStripFactory = standard.AutoHideStripFactory;
			Extender.AutoHideWindowFactory = standard.AutoHideWindowFactory;
			Extender.DockIndicatorFactory = standard.DockIndicatorFactory;
			Extender.DockOutlineFactory = standard.DockOutlineFactory;
			Extender.DockPaneCaptionFactory = standard.DockPaneCaptionFactory;
			Extender.DockPaneFactory = standard.DockPaneFactory;
			Extender.DockPaneSplitterControlFactory = standard.DockPaneSplitterControlFactory;
			Extender.DockWindowFactory = standard.DockWindowFactory;
			Extender.FloatWindowFactory = standard.FloatWindowFactory;
			Extender.PaneIndicatorFactory = standard.PaneIndicatorFactory;
			Extender.PanelIndicatorFactory = standard.PanelIndicatorFactory;
			Extender.WindowSplitterControlFactory = standard.WindowSplitterControlFactory;
			Extender.DockPaneStripFactory = new StripFactory();
		}

		class StripFactory : DockPanelExtender.IDockPaneStripFactory
		{
			public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
		}

		/// <summary>
		/// Unlike the tab strips of the DockPanelSuite themes, this one draws no close button and
		/// has no menu or scrolling for tabs that do not fit, so tabs past the right edge are cut
		/// off.
		/// </summary>
		class Strip : DockPaneStripBase
		{
			public Strip(DockPane pane) : base(pane)
			{
				SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			}

			protected override int MeasureHeight() { return Font.Height + 8; }

			protected override Rectangle GetTabBounds(Tab tab) { return TabBounds(Tabs.IndexOf(tab)); }

			Rectangle TabBounds(int index)
			{
				int x = 0;
				for (int i = 0; i < index; i++) x += TabWidth(i);
				return new Rectangle(x, 0, TabWidth(index), Height);
			}

			int TabWidth(int index)
			{
				return TextRenderer.MeasureText(Tabs[index].Content.DockHandler.TabText ?? string.Empty, Font).Width + 16;
			}

			protected override int HitTest(Point point)
			{
				for (int i = 0; i < Tabs.Count; i++)
					if (TabBounds(i).Contains(point)) return i;
				return -1;
			}

			public override GraphicsPath GetOutline(int index)
			{
				GraphicsPath path = new GraphicsPath();
				path.AddRectangle(RectangleToScreen(TabBounds(index)));
				path.AddRectangle(DockPane.RectangleToScreen(DockPane.ClientRectangle));
				return path;
			}

			/// <summary>
			/// Under Mono the panel only takes the new active document after a layout pass.
			/// </summary>
			protected override void EnsureTabVisible(IDockContent content)
			{
				if (Win32Helper.IsRunningOnMono)
				{
					DockPane.DockPanel.SuspendLayout(false);
					DockPane.DockPanel.ResumeLayout(false, false);
				}
				Invalidate();
			}

			protected override void OnRefreshChanges() { Invalidate(); }

			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.Clear(SystemColors.Control);
				for (int i = 0; i < Tabs.Count; i++)
				{
					Rectangle bounds = TabBounds(i);
					bool active = DockPane.ActiveContent == Tabs[i].Content;
					e.Graphics.FillRectangle(active ? SystemBrushes.Window : SystemBrushes.ControlLight, bounds);
					e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
					TextRenderer.DrawText(e.Graphics, Tabs[i].Content.DockHandler.TabText, Font, bounds, SystemColors.ControlText);
				}
			}
		}
	}
}
