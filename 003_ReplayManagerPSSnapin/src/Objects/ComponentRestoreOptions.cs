using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ReplayManagerAPI;
using ReplayManagerCommon.Utils;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This class defines the restore options of a component
	/// within a PowerShell context.
	/// </summary>
	public class ComponentRestoreOptions
	{
		#region Constructors

		internal ComponentRestoreOptions(string instanceName, string componentName)
		{
			this.InstanceName = instanceName;
			this.ComponentName = componentName;
			this.ExcludeComponent = false;
			this.NewName = string.Empty;
		}

		internal ComponentRestoreOptions(string instanceName, string componentName, string wmd, string writerName)
			: this(instanceName, componentName)
		{
			// File group paths are only worked out when both the writer name and the WMD text are
			// present; otherwise FileGroupPaths stays null, not empty.
			if (!string.IsNullOrEmpty(writerName) && !string.IsNullOrEmpty(wmd))
			{
				ParseWMD parsedWmd = new ParseWMD(wmd, writerName);
				this.FileGroupPaths = ComponentRestoreFileGroupPaths.GetPaths(parsedWmd, instanceName, componentName);
			}
		}

		#endregion

		#region Properties

		public string InstanceName { get; internal set; }

		public string ComponentName { get; internal set; }

		public bool ExcludeComponent { get; set; }

		public string NewName { get; set; }

		public ICollection<ComponentRestoreFileGroupPaths> FileGroupPaths { get; protected set; }

		#endregion
	}

	/// <summary>
	/// This class defines the original and new path of a component file group.
	/// </summary>
	public class ComponentRestoreFileGroupPaths
	{
		protected string _newPath = string.Empty;

		public ComponentRestoreFileGroupPaths() { }

		internal static ICollection<ComponentRestoreFileGroupPaths> GetPaths(ParseWMD wmd, string instanceName, string componentName)
		{
			List<ComponentRestoreFileGroupPaths> paths = new List<ComponentRestoreFileGroupPaths>();

			// Each file group maps its key to OriginalPath and its value to FileSpec.
			foreach (KeyValuePair<string, string> fileGroup in wmd.GetFileGroups(instanceName, componentName))
			{
				paths.Add(new ComponentRestoreFileGroupPaths() { FileSpec = fileGroup.Value, OriginalPath = fileGroup.Key });
			}

			// Returned as read-only, so the list cannot be added to or removed from; only each
			// item's NewPath can be changed.
			return paths.AsReadOnly();
		}

		#region Properties

		public string FileSpec { get; protected set; }

		public string OriginalPath { get; protected set; }

		public string NewPath
		{
			get { return _newPath; }
			set
			{
				// Rejects null or empty input, and a path that equals the original ignoring case,
				// because a restore needs a different location.
				if (string.IsNullOrEmpty(value))
				{
					throw new Exception(string.Format("Please enter a new path for {0}", this.OriginalPath));
				}

				if (value.Equals(this.OriginalPath, StringComparison.CurrentCultureIgnoreCase))
				{
					throw new Exception(string.Format("Please enter a new location for {0}", this.OriginalPath));
				}

				try
				{
					// A UNC original must keep the same share root, compared ignoring case. For
					// example, \\srv\share\a can move to \\srv\share\b but not to \\srv\other\b.
					// Any other original needs a rooted new path: a path of the service's Windows
					// machine, rooted by a drive letter or a backslash whatever system runs the snap-in.
					if (WindowsUtil.IsUNCPath(this.OriginalPath))
					{
						if (Path.GetPathRoot(value).ToUpper() != Path.GetPathRoot(this.OriginalPath).ToUpper())
						{
							throw new Exception(string.Format("The new path for {0} must be on the same SMB share.", this.OriginalPath));
						}
					}
					else if (!Path.IsPathRooted(value) && !Regex.IsMatch(value, @"^([A-Za-z]:|\\)"))
					{
						throw new Exception(string.Format("The new path for {0} is invalid.  Please enter a valid path.", this.OriginalPath));
					}

					// The result is thrown away. The call is made so that bad characters or an
					// over-long path throw here and are turned into the messages below.
					Path.GetDirectoryName(value);
				}
				catch (ArgumentException)
				{
					throw new Exception(string.Format("The new path for {0} is invalid.  Please enter a valid path.", this.OriginalPath));
				}
				catch (PathTooLongException)
				{
					throw new Exception(string.Format("The new path for {0} is too long.  Please enter a valid path.", this.OriginalPath));
				}

				// Only set once every check has passed, so a rejected value leaves the previous
				// NewPath in place.
				_newPath = value;
			}
		}

		#endregion
	}
}
