using System.Windows.Forms;

namespace Common
{
	/// <summary>
	/// This class extends the ControlPosition and saves window state too.
	/// </summary>
	internal class FormPosition : ControlPosition
	{
		public FormPosition(Form form)
			: base(form)
		{
		}

		/// <summary>
		/// Save the position of the window to the storage, plus window state if window is not normalized
		/// </summary>
		public override void Save()
		{
			if (Form != null)
			{
				FormWindowState state = Form.WindowState;
				// The state is always stored, even when the bounds are not.
				Settings.Set(Key, "WindowState", (int)state );
				// Maximised or minimised bounds are not saved, so the stored normal bounds are
				// kept.
				if ( state != FormWindowState.Normal )
					return;
			}

			base.Save();
		}

		/// <summary>
		/// Restore the position of the window from the storage and update the window state too.
		/// </summary>
		public override void Restore()
		{
			// Bounds go on first, then the state, which defaults to Normal when none was stored.
			base.Restore();

			if (Form != null)
			{
				Form.WindowState = (FormWindowState)Settings.Get(Key, "WindowState", (int)FormWindowState.Normal);
			}
		}
	}
}
