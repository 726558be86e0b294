using System;

namespace ReplayManagerExplorer.UI.Config
{
	/// <summary>
	/// This interface was created because there are a large number of config controls and it was getting
	/// cumbersome to go through each one to pull out it's values and combine them into one configuration
	/// file.  With this interface, we can now store a reference and loop through each one to load or
	/// save the configuration settings.  In addition it stopped us from having to deal with problems where
	/// one Config Control may need references to other Config Files that may not exist yet if the tabless
	/// were loaded out of order.  Plus, it was all self contained.
	/// </summary>
	internal interface IConfigControl
	{
		/// <summary>
		/// Each config page reports unsaved edits through IsDirty. ConfigurationPriority presumably
		/// orders the pages when they are loaded and saved.
		/// </summary>
		bool IsDirty { get; }
		string ExceptionMessage { get; }

		/// <summary>
		/// The object signature matches a thread pool callback, so this can run off the UI thread.
		/// </summary>
		void GetServerData(object stateInfo);
		void LoadConfig();
		/// <summary>
		/// Returns false when saving fails. ExceptionMessage then holds the reason.
		/// </summary>
		bool SaveSettings();
		bool NeedsConfiguration { get; }
		int ConfigurationPriority { get; }
		event EventHandler ConfigurationChanged;
	}
}
