using System.Windows.Forms;

namespace Common
{
	/// <summary>
	/// Saves the bounds of a control to the storage and restores them.
	/// </summary>
	internal class ControlPosition
	{
		public ControlPosition(Control control)
		{
			Control = control;
			Key = @"Position\" + control.Name;
		}

		public Control Control { get; private set; }
		public Form Form { get { return Control as Form; } }
		public string Key { get; set; }

		public virtual void Save()
		{
			Settings.Set(Key, "Left", Control.Left);
			Settings.Set(Key, "Top", Control.Top);
			Settings.Set(Key, "Width", Control.Width);
			Settings.Set(Key, "Height", Control.Height);
		}

		/// <summary>
		/// Bounds that were never saved stay as they are.
		/// </summary>
		public virtual void Restore()
		{
			if (Form != null)
				Form.StartPosition = FormStartPosition.Manual;
			Control.SetBounds(Settings.Get(Key, "Left", Control.Left), Settings.Get(Key, "Top", Control.Top),
				Settings.Get(Key, "Width", Control.Width), Settings.Get(Key, "Height", Control.Height));
		}
	}
}
