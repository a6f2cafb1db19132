using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Common
{
	/// <summary>
	/// The store behind Setting and ControlPosition: named values under a key of the user's registry,
	/// in a folder named after the company and then the product.
	/// </summary>
	internal static class Settings
	{
		private static RegistryKey Open(string key)
		{
			return Registry.CurrentUser.CreateSubKey(@"Software\" + Application.CompanyName + @"\" + Application.ProductName + @"\" + key);
		}

		public static void Set(string key, string name, object value)
		{
			using (RegistryKey registryKey = Open(key))
			{
				registryKey.SetValue(name, value);
			}
		}

		/// <summary>
		/// The default comes back when nothing was stored under that name.
		/// </summary>
		public static T Get<T>(string key, string name, T defaultValue)
		{
			using (RegistryKey registryKey = Open(key))
			{
				object value = registryKey.GetValue(name);
				return null == value ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
			}
		}
	}
}
