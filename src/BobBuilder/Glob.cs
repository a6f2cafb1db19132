/*
 * Holds the editor settings and options in static state and persists each as a binary-serialized
 * file under the user's application-data folder. The static constructor registers the assemblies
 * the deserialization binder may resolve, installs default options, then loads both files. A load
 * failure keeps the defaults and is reported only after an earlier save has succeeded. Assigning
 * EditorProperties saves the file, except during a load, and broadcasts an EditorPropertiesChanged
 * command through Controller.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BobBuilder
{
	static class Glob
	{
		private static EditorProperties _EditorProperties = new EditorProperties();
		/// <summary>
		/// True only inside LoadEditorProperties, so the setter does not write back the file it has
		/// just read.
		/// </summary>
		private static bool _InternalSetEditorProperties = false;
		private static Common.Setting _EditorPropertiesSaved = new Common.Setting("EditorPropertiesSaved", false);
		private static Common.Setting _OptionsSaved = new Common.Setting("OptionsSaved", false);

		public static EditorProperties EditorProperties
		{
			get { return _EditorProperties; }
			set
			{
				_EditorProperties = value;
				if (!_InternalSetEditorProperties) SaveEditorProperties();
				// The broadcast happens on every assignment, including the one made during a load,
				// so subscribers also receive the loaded settings.
				Controller.Execute(null, new BobBuilder.Command.EditorPropertiesChanged(_EditorProperties));
			}
		}
		private static string EditorPropertiesFilepath
		{
			get
			{
				string app_data = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				// Both file paths depend on Application.CompanyName and ProductName, so changing
				// either makes the settings load from a different folder.
				app_data = Path.Combine(app_data, Application.CompanyName);
				app_data = Path.Combine(app_data, Application.ProductName);
				return Path.Combine(app_data, "editor.settings");
			}
		}
		public static void LoadEditorProperties()
		{
			string path = EditorPropertiesFilepath;
			try
			{
				try
				{
					// Set inside the outer try, so the finally clears it even when opening or
					// deserializing throws.
					_InternalSetEditorProperties = true;
					using (Stream stream = File.OpenRead(path))
					{
						System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
						serializer.Binder = new Common.DeserializationBinder();
						EditorProperties = (EditorProperties)serializer.Deserialize(stream);
					}
				}
				catch (Exception x)
				{
					// A missing file stays silent until a save has once succeeded and set this
					// flag through SaveEditorProperties.
					if (_EditorPropertiesSaved.Bool)
					{
						DlgException dlg = new DlgException(x);
						dlg.TextMessage = "Failed to load EditorProperties from:\n\n" + path;
						dlg.ShowDialog();
					}
				}
			}
			finally
			{
				_InternalSetEditorProperties = false;
			}
		}
		public static void SaveEditorProperties()
		{
			string path = EditorPropertiesFilepath;
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				// Create truncates the file, so a shorter payload leaves no old bytes behind.
				using (Stream stream = File.Create(path))
				{
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					serializer.Serialize(stream, EditorProperties);
				}
				_EditorPropertiesSaved.Set(true);
			}
			catch (Exception x)
			{
				DlgException dlg = new DlgException(x);
				dlg.TextMessage = "Failed to save EditorProperties to:\n\n" + path;
				dlg.ShowDialog();
			}
		}

		static Glob()
		{
			// The order matters: the binder must know its assemblies before any Deserialize, and
			// Options must hold defaults before LoadOptions can fail.
			InitDeserializationBinder();
			InitOptions();
			LoadOptions();
			LoadEditorProperties();
		}
		/// <summary>
		/// Has no body; calling it only makes the runtime run the static constructor if that has
		/// not already happened.
		/// </summary>
		public static void Init()
		{

		}

		public static void InitDeserializationBinder()
		{
			Common.DeserializationBinder.AddAssembly("BobBuilder");
			Common.DeserializationBinder.AddAssembly("ICSharpCode.TextEditor");
		}

		#region Options
		public static GlobOptions Options { get; set; }

		private static void InitOptions()
		{
			Glob.Options = new GlobOptions();
		}
		private static string OptionsFilepath
		{
			get
			{
				string app_data = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				app_data = Path.Combine(app_data, Application.CompanyName);
				app_data = Path.Combine(app_data, Application.ProductName);
				return Path.Combine(app_data, "global.settings");
			}
		}

		public static void LoadOptions()
		{
			string path = OptionsFilepath;
			try
			{
				using (Stream stream = File.OpenRead(path))
				{
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					serializer.Binder = new Common.DeserializationBinder();
					Glob.Options = (GlobOptions)serializer.Deserialize(stream);
				}
			}
			catch (Exception x)
			{
				if (_OptionsSaved.Bool)
				{
					DlgException dlg = new DlgException(x);
					dlg.TextMessage = "Failed to load options from:\n\n" + path;
					dlg.ShowDialog();
				}
			}
		}
		public static void SaveOptions()
		{
			string path = OptionsFilepath;
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (Stream stream = File.Create(path))
				{
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					serializer.Serialize(stream, Glob.Options);
				}
				_OptionsSaved.Set(true);
			}
			catch (Exception x)
			{
				DlgException dlg = new DlgException(x);
				dlg.TextMessage = "Failed to save options to:\n\n" + path;
				dlg.ShowDialog();
			}
		}
		#endregion

	}
}
