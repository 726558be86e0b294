using System.Collections.Generic;
using ReplayManagerLib.Common;

namespace ReplayManagerLib.VSS
{
    /// <summary>
    /// Represents the method that will handle the provider event
    /// </summary>
    public delegate List<ProviderVolumeInfo> ProviderEventHandler(object sender, RemoteProviderCommandArgs e);    
}
