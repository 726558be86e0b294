namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This is defines an Replay Manager SnapSet Volume 
	/// within a PowerShell context.
	/// </summary>
	public class DiskInfo
	{
		#region Constructors

		internal DiskInfo() { }

		#endregion

		#region Properties

		public string Name { get; internal set; }

		public string DeviceName { get; internal set; }

		public string Vendor { get; internal set; }

		public string ProductID { get; internal set; }
		
		public string ProductRevision { get; internal set; }

		public string SerialNumber { get; internal set; }
		
		#endregion

		#region Overrides

		/// <summary>
		/// Shows the serial number when the disk is printed as a string, and gives null if it was
		/// never set.
		/// </summary>
		public override string ToString()
		{
			return this.SerialNumber;
		}

		#endregion
	}
}
