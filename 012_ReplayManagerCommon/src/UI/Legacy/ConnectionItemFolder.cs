namespace ReplayManagerCommon.UI.Legacy
{
	using Microsoft.Win32;

	/// <summary>
	/// A folder of the legacy registry server tree; its children are its subkeys.
	/// </summary>
	public class ConnectionItemFolder : ConnectionItemBase
	{
		public ConnectionItemFolder(ConnectionItemBase parent, string name)
			: base(ConnectionItemType.Folder, parent, name)
		{
			this.Name = name;
			this.ID = name;
		}

		public override bool SupportsChildItems
		{
			get { return true; }
		}

		protected override bool SaveItem(RegistryKey key)
		{
			return true;
		}

		public static ConnectionItemFolder LoadFromRegKey(RegistryKey key, ConnectionItemBase parent)
		{
			ConnectionItemFolder folder = new ConnectionItemFolder(parent, GetNameFromKey(key));

			// Children attach themselves to the folder when created with it as parent.
			LoadConnections(key, folder);

			return folder;
		}
	}
}
