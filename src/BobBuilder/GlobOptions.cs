using System;

namespace BobBuilder
{
	/// <summary>
	/// The options of the Main tab of DlgOptions, saved by Glob to global.settings.
	/// </summary>
	[Serializable]
	class GlobOptions
	{
		public bool OpenLastFileAtLaunch { get; set; }
		public bool OpenBrowserOnSecondMonitor { get; set; }
		public bool DownloadTemplate { get; set; }
		/// <summary>
		/// A heading level from 1 to 6; DlgOptions shows it as list index level - 1.
		/// </summary>
		public int MaxHeadingForTableOfContents { get; set; } = 3;
		public string PreLang { get; set; } = "HTML";
	}
}
