/*
 * Sets up the remoting wrapper on loopback and checks it both ways. One test starts a server-side
 * and a client-side config on the same port and calls through the client's object to reach a
 * handler on the static InvokeRemHost event. The other holds a port open and expects server setup
 * to fail on it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using ReplayManagerLib.Communication;
using ReplayManagerLib.VSS;
using Xunit;

namespace ReplayManagerLib.Tests
{
    public class RemotingConfigTests
    {
        [Fact]
        public void Client_side_calls_the_server_side_on_this_machine()
        {
            // Binding port 0 makes the OS pick a free port; stopping the probe at once frees that
            // number for the server to bind.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Guid asked = Guid.Empty;
            // Records the set ID it was asked for and returns exactly one volume, so the
            // single-element assertion below proves the call arrived here.
            ProviderEventHandler handler = (sender, e) =>
            {
                asked = e.BackupSetID;
                return new List<ProviderVolumeInfo> { new ProviderVolumeInfo() };
            };
            // The event is static and shared by the whole process, so the finally removes the
            // handler even when an assertion throws.
            ProviderCommand.InvokeRemHost += handler;
            using (RemotingConfig server = new RemotingConfig { RemotingType = typeof(ProviderCommand), RemotingPort = port, RemotingServiceName = "ProviderCommand", RemotingChannelName = "test provider channel", RemotingApplicationName = "ReplayManagerProvider" })
            using (RemotingConfig client = new RemotingConfig { RemotingType = typeof(ProviderCommand), RemotingPort = port, RemotingServiceName = "ProviderCommand", RemotingChannelName = "test requestor channel", RemotingApplicationName = "ReplayManagerProvider", RemotingDestination = "127.0.0.1" })
            {
                try
                {
                    // RemotingLastError is passed as the assertion message, so a failed setup
                    // reports its own error text.
                    Assert.True(server.SetupServerSide(), server.RemotingLastError);
                    Assert.True(client.SetupClientSide(), client.RemotingLastError);
                    // The URI is made, in order, from destination, port, application name and
                    // service name under http.
                    Assert.Equal(string.Format("http://127.0.0.1:{0}/ReplayManagerProvider/ProviderCommand", port), client.RemotingUri);

                    Guid setId = Guid.NewGuid();
                    // The object from GetActivator is cast to the remoted type; the call on it
                    // must return the handler's one volume and pass the same set ID through.
                    ProviderCommand command = (ProviderCommand)client.GetActivator();
                    Assert.Single(command.GetVolumesListBySnapshot(setId));
                    Assert.Equal(setId, asked);
                }
                finally
                {
                    ProviderCommand.InvokeRemHost -= handler;
                }
            }
        }

        [Fact]
        public void Server_side_reports_a_failure_when_its_port_is_taken()
        {
            // This listener keeps the port for the whole test, so the server cannot have it.
            TcpListener busy = TcpListener.Create(0);
            busy.Start();
            int port = ((IPEndPoint)busy.LocalEndpoint).Port;
            try
            {
                using (RemotingConfig server = new RemotingConfig { RemotingType = typeof(ProviderCommand), RemotingPort = port, RemotingServiceName = "BusyProviderCommand", RemotingChannelName = "test busy channel", RemotingApplicationName = "ReplayManagerProvider" })
                {
                    // Failure comes back as false, not as an exception.
                    Assert.False(server.SetupServerSide(), server.RemotingLastError);
                }
            }
            finally
            {
                busy.Stop();
            }
        }
    }
}
