/*
 * Flag set of node menu kinds, zero meaning invalid, and how server menus are shown per server.
 */
using System;
using System.Windows.Forms;

namespace ReplayManagerExplorer.UI.Controls
{
	[Flags]
	public enum NodeMenuType
	{
		Invalid = 0,
		AddNewItem = 0x01,
		Server = 0x02,
		Folder = 0x04
	}

	public enum ServerMenuAssociation
	{
		ShowForAll,
		HideForAll,
		ShowForSelectedServer,
		HideForSelectedServer
	}
}
