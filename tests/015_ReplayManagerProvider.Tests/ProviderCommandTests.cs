using System;
using System.Collections.Generic;
using System.Linq;
using ReplayManagerCommon.Common;
using ReplayManagerLib.Communication;
using ReplayManagerLib.VSS;
using Xunit;

namespace ReplayManagerProvider.Tests
{
    /// <summary>
    /// The requestor's side of the volume query (016 GetVolumeListFromProvider), in a domain of its
    /// own: remoting channels are per domain, and the provider's channel has the same name.
    /// </summary>
    public class Requestor : MarshalByRefObject
    {
        public string[] ViewSerials(Guid setId)
        {
            using (RemotingConfig client = new RemotingConfig { RemotingType = typeof(ProviderCommand), RemotingPort = XmlConfig.GetCommonPort() + 2, RemotingServiceName = "ProviderCommand", RemotingChannelName = "Galnoren VSS Provider HTTP Channel", RemotingApplicationName = "ReplayManagerProvider", RemotingDestination = "127.0.0.1" })
            {
                Assert.True(client.SetupClientSide(), client.RemotingLastError);
                List<ProviderVolumeInfo> volumes = ((ProviderCommand)client.GetActivator()).GetVolumesListBySnapshot(setId);
                return volumes.Select(v => v.View.SerialNumber).ToArray();
            }
        }
    }

    public class ProviderCommandTests
    {
        // Passes in a plain Mono program (provider and requestor in two domains of one process); under
        // `dotnet test` the provider's HTTP channel closes the requestor's connection unanswered and
        // the call hangs, for a reason not yet found.
        [Fact]
        public void Loaded_provider_answers_the_requestors_volume_query_for_one_set_on_CommPort_plus_2()
        {
            // VSS loads the provider, then GetTargetLuns records the snapshot volumes of the set.
            var provider = new CGalnorenVSSProvider();
            Assert.Equal(0u, provider.OnLoad(null));
            Guid set = Guid.NewGuid(), otherSet = Guid.NewGuid();
            foreach (var v in new[] { Tuple.Create(set, "000064d1-00000065"), Tuple.Create(otherSet, "000064d1-00000066"), Tuple.Create(set, "000064d1-00000067") })
            {
                var info = new ProviderVolumeInfo { SnapshotID = v.Item1 };
                info.View.SerialNumber = v.Item2;
                provider.SnapshotVolumeInfo.Add(info);
            }

            AppDomain domain = AppDomain.CreateDomain("requestor", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var requestor = (Requestor)domain.CreateInstanceAndUnwrap(typeof(Requestor).Assembly.FullName, typeof(Requestor).FullName);

                Assert.Equal(new[] { "000064d1-00000065", "000064d1-00000067" }, requestor.ViewSerials(set));
                Assert.Empty(requestor.ViewSerials(Guid.NewGuid()));
            }
            finally
            {
                AppDomain.Unload(domain);
                provider.OnUnload(0);
            }
        }
    }
}
