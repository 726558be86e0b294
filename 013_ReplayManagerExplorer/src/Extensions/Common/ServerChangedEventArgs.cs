/*
 * Event data carrying the new server name for the ServerChanged event.
 */
using System;
namespace ReplayManagerExplorer.Extensions.Common
{
	public class ServerChangedEventArgs : EventArgs
	{
		public string NewServerName { get; protected set; }

		public ServerChangedEventArgs(string newName)
		{
			this.NewServerName = newName;
		}
	}
}
