/*
 * Tests VerificationService over .NET remoting inside this one process. VerificationEndpoint hosts
 * the service through RemotingConfig's server side on a free loopback port, once for the whole
 * class. Each test then reaches it through a new client opened by WithEndpoint. The tests cover
 * ping and the version check, and the path a submitted check takes through the static
 * VerificationCheck event. A handler sees the component exactly as it was sent and its status is
 * returned to the caller; with no handler the answer is UnableToVerify.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using ReplayManagerLib.Communication;
using ReplayManagerVerifyLib;
using ReplayManagerVerifyLib.ComponentInfo;
using Xunit;

namespace ReplayManagerVerifyLib.Tests
{
    /// <summary>
    /// The verification endpoint hosted the way 019 does, through RemotingConfig's server side on
    /// this machine (a well-known type registers once per process, so the class shares it).
    /// </summary>
    public sealed class VerificationEndpoint : IDisposable
    {
        /// <summary>
        /// Chosen when the fixture is built and used by the server and every client.
        /// </summary>
        public readonly int Port;
        private readonly RemotingConfig server = new RemotingConfig();

        public VerificationEndpoint()
        {
            // Port 0 makes the system pick a free port; the listener stops at once so the remoting
            // channel can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();

            server.RemotingType = typeof(VerificationService);
            server.RemotingPort = Port;
            server.RemotingServiceName = "VerificationService";
            // A different channel name from the client's, since both channels are registered in
            // this same process.
            server.RemotingChannelName = "VerifierTestServer";
            server.RemotingApplicationName = "ReplayManagerVerifier";
            // On false, RemotingLastError gives the reason as the assertion message.
            Assert.True(server.SetupServerSide(), server.RemotingLastError);
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>
    /// Calls the endpoint from RemotingConfig's client side on 127.0.0.1, as 020 does.
    /// </summary>
    public class VerificationServiceTests : IClassFixture<VerificationEndpoint>
    {
        private readonly VerificationEndpoint endpoint;

        public VerificationServiceTests(VerificationEndpoint endpoint)
        {
            this.endpoint = endpoint;
        }

        private void WithEndpoint(Action<VerificationService> call)
        {
            // A new client for each call, disposed when the call returns.
            using (var client = new RemotingConfig())
            {
                client.RemotingType = typeof(VerificationService);
                client.RemotingPort = endpoint.Port;
                client.RemotingDestination = "127.0.0.1";
                client.RemotingServiceName = "VerificationService";
                client.RemotingChannelName = "VerifierTestClient";
                client.RemotingApplicationName = "ReplayManagerVerifier";
                Assert.True(client.SetupClientSide(), client.RemotingLastError);

                // GetActivator gives a proxy, so the calls below travel over the channel to the
                // endpoint.
                call((VerificationService)client.GetActivator());
            }
        }

        private static VerificationComponentInfo Component()
        {
            var dbs = new List<ExchangeDbInfo> { new ExchangeDbInfo(@"D:\DB\MAIL.EDB", null, @"D:\", "SN-DB") };
            var logs = new ExchangeLogInfo(@"E:\LOGS", "E00", @"E:\", "SN-LOG");
            return new VerificationComponentInfo(dbs, logs, 5) { ComponentName = "First Storage Group" };
        }

        [Fact]
        public void PingAndVersionCheckAnswerOverRemoting()
        {
            WithEndpoint(svc =>
            {
                Assert.True(svc.VerificationPing());

                string own = typeof(VerificationService).Assembly.GetName().Version.ToString();
                string serverVersion;
                Assert.True(svc.VersionCheck(own, out serverVersion));
                Assert.Equal(own, serverVersion);

                // A version that differs is refused, yet serverVersion still reports the server's
                // own version.
                Assert.False(svc.VersionCheck("9.9.9.9", out serverVersion));
                Assert.Equal(own, serverVersion);
            });
        }

        [Fact]
        public void SubmittedRequestReachesTheCheckAndItsStatusComesBack()
        {
            VerificationComponentInfo seen = null;
            // The handler records what arrived and answers Failed, so a Failed reply shows the
            // call went through the handler rather than a default.
            VerificationCheckDelegate handler = (sender, args) =>
            {
                seen = args.VerificationInfo;
                return VerificationStatus.Failed;
            };

            WithEndpoint(svc =>
            {
                // The event is static, so this handler is reached by the server object in this
                // process. It is removed in a finally so later calls see no handler.
                VerificationService.VerificationCheck += handler;
                try
                {
                    Assert.Equal(VerificationStatus.Failed, svc.SubmitVerificationCheck(Component()));
                }
                finally
                {
                    VerificationService.VerificationCheck -= handler;
                }

                // These checks show the component's fields survived the trip through remoting.
                Assert.NotNull(seen);
                Assert.Equal("First Storage Group", seen.ComponentName);
                Assert.Equal("SN-LOG", seen.LogInfo.ViewVolumeSerialNumber);
                Assert.Equal(@"D:\DB\MAIL.EDB", seen.DatabaseInfo[0].DatabasePath);
                Assert.False(seen.DatabaseInfo[0].HasStreamingFile);

                // With no check registered the endpoint cannot verify.
                Assert.Equal(VerificationStatus.UnableToVerify, svc.SubmitVerificationCheck(Component()));
            });
        }
    }
}
