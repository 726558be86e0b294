/*
 * Saves and loads one server entry of the legacy registry tree, whose only stored value is the
 * RememberPassword DWORD.
 */
namespace ReplayManagerCommon.UI.Legacy
{
	using Microsoft.Win32;

	/// <summary>
	/// A server of the legacy registry server tree; the key name is the server name.
	/// </summary>
	public class ConnectionItemServer : ConnectionItemBase
	{
		private const string REGNAME_RememberPassword = "RememberPassword";

		public ConnectionItemServer(ConnectionItemBase parent, string name, int rememberPassword)
			: base(ConnectionItemType.Server, parent, name)
		{
			this.Name = name;
			this.ID = name;
			this.RememberPassword = rememberPassword;
		}

		public int RememberPassword { get; set; }

		public override bool SupportsChildItems
		{
			get { return false; }
		}

		protected override bool SaveItem(RegistryKey key)
		{
			try
			{
				// The value is written as REG_DWORD and flushed; any failure comes back as false
				// instead of an exception.
				key.SetValue(REGNAME_RememberPassword, this.RememberPassword, RegistryValueKind.DWord);
				key.Flush();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static ConnectionItemServer LoadFromRegKey(RegistryKey key, ConnectionItemBase parent)
		{
			// A missing value yields the default 0, and a value of another registry kind is not an
			// int, so it also becomes 0.
			object remember = key.GetValue(REGNAME_RememberPassword, 0);
			return new ConnectionItemServer(parent, GetNameFromKey(key), remember is int ? (int)remember : 0);
		}
	}
}
