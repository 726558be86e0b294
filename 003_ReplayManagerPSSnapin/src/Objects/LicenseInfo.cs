using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This is class defines an Replay Manager License information 
	/// within a PowerShell context.
	/// </summary>
	public class LicenseInfo
	{
		#region Constructors

		/// <summary>
		/// Built only within this assembly; the values are read-only to scripts.
		/// </summary>
		internal LicenseInfo() { }

		#endregion

		#region Properties

		public bool LicenseActivated { get; internal set; }

		public int TrialDaysRemaining{ get; internal set; }
		
		public string ProductKey { get; internal set; }

		#endregion
	}
}
