/*
 * Event data naming the extension whose component info, backup sets or restore points changed.
 */
using System;
namespace ReplayManagerExplorer.Extensions.Common
{
	public class ExtensionDataEventArgs : EventArgs
	{
		public string ExtensionName { get; protected set; }

		public ExtensionDataEventArgs(string extension)
		{
			this.ExtensionName = extension;
		}
	}
}
