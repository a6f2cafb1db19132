/*
 * Tests the Options dialog, saving and loading Glob's options and editor properties, opening the
 * last file at start, the second-monitor option, FormPosition and Setting, and the serialization
 * binders. Glob.Options is static and shared by every test in the process, so tests that change it
 * set it back in finally blocks. Settings are checked through the files Glob writes under the
 * user's application data folder. The binder tests use BinaryFormatter streams whose assembly
 * versions are rewritten to an older number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace BobBuilder.Tests
{
	/// <summary>
	/// The Options dialog, settings that last, the last file, the preview's monitor, window position and
	/// the binders.
	/// </summary>
	public class SettingsTests
	{
		/// <summary>
		/// Glob's folder, named after the program's company and product.
		/// </summary>
		private static string SettingsFile(string name)
		{
			// Builds ApplicationData/BobBuilder/BobBuilder/<name>.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BobBuilder", "BobBuilder", name);
		}

		[Fact]
		public void OptionsOkSavesBothFilesAndEditorsApplyThemWhileCancelChangesNothing()
		{
			using (Window window = new Window())
			{
				// Opens a document so there is an editor in which to see the new font.
				Controller.Execute(window.Form, new Command.New());
				string preLang = Glob.Options.PreLang;
				EditorProperties properties = new EditorProperties();
				properties.Font = new Font(FontFamily.GenericMonospace, 15f);
				using (DlgOptions dlg = new DlgOptions { EditorProperties = properties })
				{
					dlg.Show();
					dlg.Controls.Find("PreLang", true)[0].Text = "zz";
					// Cancel must leave Glob.Options.PreLang unchanged even though the PreLang box
					// was set to "zz", and must not install the dialog's EditorProperties.
					dlg.CancelButton.PerformClick();
				}
				Assert.Equal(preLang, Glob.Options.PreLang);
				Assert.NotSame(properties, Glob.EditorProperties);

				using (DlgOptions dlg = new DlgOptions { EditorProperties = properties })
				{
					dlg.Show();
					dlg.AcceptButton.PerformClick();
				}
				// OK installs this same instance and applies its 15-point font to the open editor.
				Assert.Same(properties, Glob.EditorProperties);
				Assert.Equal(15f, Window.EditorControl(window.Editors.Single()).ActiveTextArea.Font.Size);

				// Reloading gives a new instance that still has the 15-point font, so OK also
				// wrote the properties to disk.
				Glob.LoadEditorProperties();
				Assert.NotSame(properties, Glob.EditorProperties);
				Assert.Equal(15f, Glob.EditorProperties.Font.Size);
				Assert.Equal(properties.ShowLineNumbers, Glob.EditorProperties.ShowLineNumbers);
			}
		}

		[Fact]
		public void SavedOptionsLoadBackAndAShorterSaveLeavesNoOldBytes()
		{
			string preLang = Glob.Options.PreLang;
			try
			{
				// Saves 4000 characters, then just "cs". The file's length must equal one
				// serialization of the current options, so no bytes from the longer save remain.
				Glob.Options.PreLang = new string('x', 4000);
				Glob.SaveOptions();
				Glob.Options.PreLang = "cs";
				Glob.SaveOptions();
				// A fresh GlobOptions makes sure "cs" comes from the file, not from memory.
				Glob.Options = new GlobOptions();
				Glob.LoadOptions();
				Assert.Equal("cs", Glob.Options.PreLang);
				using (MemoryStream payload = new MemoryStream())
				{
					new BinaryFormatter().Serialize(payload, Glob.Options);
					Assert.Equal(payload.Length, new FileInfo(SettingsFile("global.settings")).Length);
				}
				// The "OptionsSaved" setting reads true after a save.
				Assert.True(new Common.Setting("OptionsSaved", false).Bool);
			}
			finally
			{
				Glob.Options.PreLang = preLang;
			}
		}

		[Fact]
		public void TheFileLastOpenedOpensAtStartOnlyWhenTheOptionIsOn()
		{
			string path = Window.TempFile("<p>last</p>");
			try
			{
				// The first window's Open records the file as the last one. A second window opens
				// it at start only while the option is on and the file still exists.
				Glob.Options.OpenLastFileAtLaunch = true;
				using (Window window = new Window())
				{
					Controller.Execute(window.Form, new Command.Open(new Document(path)));
				}
				using (Window window = new Window())
				{
					Assert.Equal(path, window.Editors.Single().Document.Filepath);
				}
				Glob.Options.OpenLastFileAtLaunch = false;
				using (Window window = new Window())
				{
					Assert.Empty(window.Editors);
				}
				Glob.Options.OpenLastFileAtLaunch = true;
				File.Delete(path);
				using (Window window = new Window())
				{
					Assert.Empty(window.Editors);
				}
			}
			finally
			{
				Glob.Options.OpenLastFileAtLaunch = false;
			}
		}

		[Fact]
		public void WithOneScreenThePreviewDocksEvenWhenTheSecondMonitorOptionIsOn()
		{
			// The test needs a machine with exactly one screen and fails otherwise.
			Assert.Single(Screen.AllScreens);
			try
			{
				Glob.Options.OpenBrowserOnSecondMonitor = true;
				using (Window window = new Window())
				{
					Controller.Execute(window.Form, new Command.New());
					// DockState.Document means the preview is a docked document tab rather than a
					// floating window.
					Assert.Equal(DockState.Document, window.Browsers.Single().DockState);
				}
			}
			finally
			{
				Glob.Options.OpenBrowserOnSecondMonitor = false;
			}
		}

		[Fact]
		public void FormPositionRestoresBoundsAndStateAndSettingsLast()
		{
			using (Form form = new Form { Name = "PositionTest" })
			{
				form.SetBounds(10, 20, 300, 200);
				new Common.FormPosition(form).Save();
				form.WindowState = FormWindowState.Maximized;
				// The second save is made while maximized. Restoring must give both the 10, 20,
				// 300 by 200 bounds and the maximized state.
				new Common.FormPosition(form).Save();
			}
			using (Form form = new Form { Name = "PositionTest" })
			{
				new Common.FormPosition(form).Restore();
				Assert.Equal(new Rectangle(10, 20, 300, 200), form.Bounds);
				Assert.Equal(FormWindowState.Maximized, form.WindowState);
			}

			new Common.Setting("TestSetting", false).Set(true);
			Assert.True(new Common.Setting("TestSetting", false).Bool);
			// A setting that was never written returns the given default, false.
			Assert.False(new Common.Setting("NeverSet", false).Bool);
		}

		/// <summary>
		/// Serializes the value, then makes the stream say it came from another version of each assembly.
		/// </summary>
		private static MemoryStream SavedByAnotherVersion(object value)
		{
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, value);
			// ISO-8859-1 maps each byte to one character and back, so every byte outside the
			// replaced names survives the round trip.
			string bytes = Encoding.GetEncoding("ISO-8859-1").GetString(stream.ToArray());
			foreach (string name in new[] { typeof(Glob).Assembly.FullName, typeof(IndentStyle).Assembly.FullName })
				bytes = bytes.Replace(name, name.Replace("Version=1.0.0.0", "Version=0.9.0.0"));
			return new MemoryStream(Encoding.GetEncoding("ISO-8859-1").GetBytes(bytes));
		}

		[Fact]
		public void BindersBindTypesSavedByAnotherVersion()
		{
			GlobOptions options = new GlobOptions { PreLang = "cs", MaxHeadingForTableOfContents = 4 };
			BinaryFormatter formatter = new BinaryFormatter { Binder = new Common.DeserializationBinder() };
			GlobOptions loaded = (GlobOptions)formatter.Deserialize(SavedByAnotherVersion(options));
			Assert.Equal("cs", loaded.PreLang);
			Assert.Equal(4, loaded.MaxHeadingForTableOfContents);
			// Given a BobBuilder name with another version, DeserializationBinder returns the
			// current GlobOptions type.
			Assert.Equal(typeof(GlobOptions), new Common.DeserializationBinder().BindToType("BobBuilder, Version=0.9.0.0, Culture=neutral, PublicKeyToken=null", "BobBuilder.GlobOptions"));

			string other = ", ICSharpCode.TextEditor, Version=0.9.0.0, Culture=neutral, PublicKeyToken=null";
			Common.DeserializationBinder2 binder = new Common.DeserializationBinder2("ICSharpCode.TextEditor");
			// A binder made for ICSharpCode.TextEditor also rewrites generic type names whose type
			// arguments carry the other version, for both List and Dictionary.
			Assert.Equal(typeof(List<IndentStyle>), binder.BindToType("mscorlib", "System.Collections.Generic.List`1[[ICSharpCode.TextEditor.Document.IndentStyle" + other + "]]"));
			Assert.Equal(typeof(Dictionary<LineViewerStyle, IndentStyle>), binder.BindToType("mscorlib",
				"System.Collections.Generic.Dictionary`2[[ICSharpCode.TextEditor.Document.LineViewerStyle" + other + "],[ICSharpCode.TextEditor.Document.IndentStyle" + other + "]]"));
			// With no target assembly names, the binder returns null for this type.
			Assert.Null(new Common.DeserializationBinder2().BindToType("ICSharpCode.TextEditor", "ICSharpCode.TextEditor.Document.IndentStyle"));
			// TargetAssemblyNames is static, so after this Add, parameterless binders also bind
			// this assembly, and that stays so for the rest of the process.
			Common.DeserializationBinder2.TargetAssemblyNames.Add("ICSharpCode.TextEditor");
			Assert.Equal(typeof(IndentStyle), new Common.DeserializationBinder2().BindToType("ICSharpCode.TextEditor" + other, "ICSharpCode.TextEditor.Document.IndentStyle"));
			// Unversion keeps the type name and drops the assembly part after the first comma.
			Assert.Equal("Shapes.Circle", Common.DeserializationBinder2.Unversion("Shapes.Circle, Shapes, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null"));

			List<IndentStyle> styles = new List<IndentStyle> { IndentStyle.Auto };
			Assert.Equal(styles, new BinaryFormatter { Binder = binder }.Deserialize(SavedByAnotherVersion(styles)));
		}
	}
}
