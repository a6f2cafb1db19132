using System;

namespace Common
{
	/// <summary>
	/// A named value that lasts from one run to the next.
	/// </summary>
	internal class Setting
	{
		private const string Key = "Settings";
		private string _Name;
		private object _DefaultValue;

		public Setting(string name, object defaultValue)
		{
			_Name = name;
			_DefaultValue = defaultValue;
		}

		public bool Bool
		{
			get { return Convert.ToBoolean(Settings.Get(Key, _Name, _DefaultValue)); }
		}

		public string Text
		{
			get { return Convert.ToString(Settings.Get(Key, _Name, _DefaultValue)); }
		}

		public void Set(object value)
		{
			Settings.Set(Key, _Name, value);
		}
	}
}
