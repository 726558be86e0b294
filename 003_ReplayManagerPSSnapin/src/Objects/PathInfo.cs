using System.Collections.ObjectModel;

using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This is class defines an Replay Manager Path information within a 
	/// PowerShell context.
	/// </summary>
    public class PathInfo
    {
        /// <summary>
        /// Throws if rmPathInfo, or its Files or SubDirectories, is null. The names are copied into
        /// this object's own collections.
        /// </summary>
        internal PathInfo(RMPathInfo rmPathInfo)
        {
            Name = rmPathInfo.Name;
            FullPath = rmPathInfo.FullPath;

            foreach (string s in rmPathInfo.Files)
            {
                files.Add(s);
            }

            foreach (string s in rmPathInfo.SubDirectories)
            {
                directories.Add(s);
            }
        }

		/// <summary>
		/// DriveType name.
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// The full path used.
		/// </summary>
		public string FullPath { get; internal set; }

		/// <summary>
		/// A collection of files in the directory
		/// </summary>
        private Collection<string> files = new Collection<string>();
        public Collection<string> Files { get { return files; } }

		/// <summary>
		/// A collection of directories in the drive.
		/// </summary>
        private Collection<string> directories = new Collection<string>();
        public Collection<string> SubDirectories { get { return directories; } }
    }
}
