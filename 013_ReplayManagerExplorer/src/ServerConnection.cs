/*
 * States of the connection to a server, including refusal and a need for credentials.
 */
using ReplayManagerAPI;
using System.Resources;
using DevExpress.Utils;
using ReplayManagerAPI.Server;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer
{
	public enum ServerConnection
	{
		Unknown,
		Available,
		ConnectionRefused,
		OtherError,
		CredentialsNeeded
	}
}
