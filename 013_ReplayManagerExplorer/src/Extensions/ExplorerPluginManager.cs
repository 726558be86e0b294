/*
 * Callback type that receives a command type code and command text.
 */
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions
{
	public delegate void ReceiveServiceUpdates(int commandType, string commandString);
}
