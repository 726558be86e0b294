using System.Collections.ObjectModel;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This class defines a Replay Manager SnapSet Component within a 
	/// PowerShell context.
	/// </summary>
	public class ComponentInfo
	{
		#region Constructors

		internal ComponentInfo() { }

		#endregion

		#region Members

		/// <summary>
		/// The list is exposed through VolumeInfo, so callers add to this same collection.
		/// </summary>
		internal Collection<VolumeInfo> volumeInfo = new Collection<VolumeInfo>();

		#endregion

		#region Properties

		public string Server { get; internal set; }

		public string ServerVersion { get; internal set; }

		public string Name { get; internal set; }

		public string Info { get; internal set; }

		public Collection<VolumeInfo> VolumeInfo { get { return volumeInfo; } }

		#endregion
	}
}
