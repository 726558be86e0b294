/*
 * These tests drive the API's request objects against an in-memory channel that is registered as
 * the connection for a host name. Each request the API sends is decoded, parsed into XML, recorded
 * in order and answered by a reply function that each test supplies. The assertions check two
 * things: the objects the API builds from those replies, and the command fields of the recorded
 * requests. Connect must run before any API call that names its host, and each test uses a host
 * name of its own.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using Xunit;

namespace ReplayManagerAPI.Tests
{
    /// <summary>
    /// Sends the API's requests to an in-memory RMService channel, which answers as the service
    /// does, and reads the replies through the API's own objects.
    /// </summary>
    public class CommandResultTests
    {
        /// <summary>
        /// Ping, the version summary and Logout answer fixed values, so only XmlCmd carries traffic
        /// between the API and the test.
        /// </summary>
        private class ServiceChannel : ReplayManagerAPI.RMService.RMService
        {
            /// <summary>
            /// Requests are kept in arrival order, so tests can index them: [0] is the first
            /// command sent, [1] the second.
            /// </summary>
            public readonly List<XmlDocument> Requests = new List<XmlDocument>();
            /// <summary>
            /// Reply must be set before the first command arrives; Connect sets it as the channel
            /// is created.
            /// </summary>
            public Func<XmlDocument, string> Reply;

            public bool Ping() { return true; }
            public string GetVersionSummaryString() { return string.Empty; }
            public void Logout() { }
            public string XmlCmd(string cmd)
            {
                var request = new XmlDocument();
                // Requests arrive encoded, and Decode throws FormatException on text that is not
                // encoded. Decoding before LoadXml lets the tests read the elements the API
                // actually built.
                request.LoadXml(ReplayManagerCompression.Decode(cmd));
                Requests.Add(request);
                // The reply is handed back unchanged, so a test can answer in plain XML or in the
                // encoded form.
                return Reply(request);
            }
        }

        /// <summary>
        /// The service is registered under the host name, and the API later reaches this channel
        /// through that name.
        /// </summary>
        private static ServiceChannel Connect(string host, Func<XmlDocument, string> reply)
        {
            var channel = new ServiceChannel { Reply = reply };
            ReplayManagerService.AddConnection(new ReplayManagerService(host, channel, "key"));
            return channel;
        }

        /// <summary>
        /// Searches the whole request for the first element with that tag. It returns null when
        /// there is none, which lets a test prove a field was not sent.
        /// </summary>
        private static string Text(XmlDocument request, string name)
        {
            XmlNodeList nodes = request.GetElementsByTagName(name);
            return nodes.Count > 0 ? nodes[0].InnerText : null;
        }

        [Fact]
        public void ReadsAResultSentPlainOrCompressed()
        {
            const string reply = "<rmCommandResult><VERSION><Major>7</Major><Minor>2</Minor><Build>0</Build><Revision>5</Revision><ApiVersion>5,6</ApiVersion></VERSION></rmCommandResult>";
            bool compress = false;
            // The lambda captures compress, so flipping it between the two Get calls changes the
            // reply's form without reconnecting.
            ServiceChannel channel = Connect("result-host", request => compress ? ReplayManagerCompression.Encode(reply) : reply);

            RMVersion plain = RMVersion.Get("result-host");
            compress = true;
            RMVersion compressed = RMVersion.Get("result-host");

            Assert.Equal(new Version(7, 2, 0, 5), plain.Version);
            Assert.Equal(6, plain.ApiVersion);
            Assert.Equal(new Version(7, 2, 0, 5), compressed.Version);
            // Only the first request is checked; it must carry the object, the action, the "comp"
            // capability and API level 6.
            XmlDocument sent = channel.Requests[0];
            Assert.Equal("VERSION", Text(sent, "cmdObject"));
            Assert.Equal("GET", Text(sent, "cmdAction"));
            Assert.Equal("comp", Text(sent, "cmdCap"));
            Assert.Equal("6", Text(sent, "CmdApi"));
        }

        [Fact]
        public void FollowsAnAsyncHandleToItsResult()
        {
            // The drive-letter command answers with handle 41, not yet complete. The API is
            // expected to poll GET with AsyncID 41 until Complete is 1, then ask GETRESULT, whose
            // nested rmCommandResult holds the real answer.
            Connect("async-host", request =>
            {
                switch (Text(request, "cmdAction"))
                {
                    case "GETDRIVELETTERS":
                        return "<rmCommandResult><ASYNC><AsyncID>41</AsyncID><TotalSteps>1</TotalSteps><CurrentStep>0</CurrentStep><Complete>0</Complete></ASYNC></rmCommandResult>";
                    case "GET":
                        Assert.Equal("41", Text(request, "AsyncID"));
                        return "<rmCommandResult><ASYNC><AsyncID>41</AsyncID><TotalSteps>1</TotalSteps><CurrentStep>1</CurrentStep><Complete>1</Complete></ASYNC></rmCommandResult>";
                    case "GETRESULT":
                        return "<rmCommandResult><ASYNCRESULT><rmCommandResult><SERVICEHOSTAVAILABLEDRIVES>E|F|G</SERVICEHOSTAVAILABLEDRIVES></rmCommandResult></ASYNCRESULT></rmCommandResult>";
                    default:
                        // Any other action gets an error reply, so an unexpected request makes the
                        // lookup fail.
                        return "<rmCommandResult><errorMessage>unexpected</errorMessage></rmCommandResult>";
                }
            });

            // The pipe-separated "E|F|G" from the nested result becomes three drive letters.
            Assert.Equal(new[] { "E", "F", "G" }, RMServiceHost.GetAvailableDriveLetters("async-host"));
        }

        [Fact]
        public void WaitingEndsForAJobThatFailedPartway()
        {
            int polls = 0;
            // The first five polls report step 2 of 4, not complete but failed; later polls get an
            // error. A sixth request would therefore show up in the single-request assertion
            // below.
            ServiceChannel channel = Connect("failed-host", request => ++polls <= 5
                ? "<rmCommandResult><ASYNC><AsyncID>7</AsyncID><TotalSteps>4</TotalSteps><CurrentStep>2</CurrentStep><Complete>0</Complete><Failed>1</Failed></ASYNC></rmCommandResult>"
                : "<rmCommandResult><errorMessage>gone</errorMessage></rmCommandResult>");

            // Get uses the first reply, and WaitForCompletion must then return true from the
            // failed flag alone.
            AsyncProcess job = AsyncProcess.Get("failed-host", 7);
            Assert.True(job.IsFailed);
            Assert.True(AsyncProcess.WaitForCompletion("failed-host", job));
            // The failed job is finished, so it is not polled again.
            Assert.Single(channel.Requests);
        }

        [Fact]
        public void AnErrorReplyGivesNoObjectAndItsMessage()
        {
            // An errorMessage reply gives null and leaves its text in the static
            // ReplayManagerObject.ErrorMessage.
            Connect("error-host", request => "<rmCommandResult><errorMessage>Requested backup set was not found.</errorMessage></rmCommandResult>");

            Assert.Null(RMVersion.Get("error-host"));
            Assert.Equal("Requested backup set was not found.", ReplayManagerObject.ErrorMessage);

            // A reply that is neither XML nor encoded also gives null rather than an exception.
            Connect("garbage-host", request => "not xml and not base64");
            Assert.Null(RMVersion.Get("garbage-host"));
        }

        [Fact]
        public void ModifySendsTheKeyAndOnlyTheChangedAttributes()
        {
            // Any action other than SET reads back Keep 0 with Notes; SET answers with Keep 1.
            ServiceChannel channel = Connect("modify-host", request => Text(request, "cmdAction") != "SET"
                ? "<rmCommandResult><RESTOREPOINT><SnapshotSetId>5b0e2a4c-1111-4222-8333-944455556666</SnapshotSetId><Keep>0</Keep><Notes>n</Notes></RESTOREPOINT></rmCommandResult>"
                : "<rmCommandResult><RESTOREPOINT><SnapshotSetId>5b0e2a4c-1111-4222-8333-944455556666</SnapshotSetId><Keep>1</Keep></RESTOREPOINT></rmCommandResult>");

            RMRestorePoint restorePoint = RMRestorePoint.Get("modify-host", "Volumes", new Guid("5b0e2a4c-1111-4222-8333-944455556666"));
            // Nothing has changed yet, so ModifyObject returns true without sending; the GET stays
            // the only request.
            Assert.True(restorePoint.ModifyObject("modify-host", "Volumes"));
            Assert.Single(channel.Requests);

            restorePoint.Keep = true;
            // After Keep changes, a SET goes out, and the object is no longer dirty once it
            // succeeds.
            Assert.True(restorePoint.ModifyObject("modify-host", "Volumes"));
            Assert.False(restorePoint.IsDirty);

            XmlDocument set = channel.Requests[1];
            Assert.Equal("SET", Text(set, "cmdAction"));
            Assert.Equal("Volumes", Text(set, "cmdType"));
            Assert.Equal("5b0e2a4c-1111-4222-8333-944455556666", Text(set, "SnapshotSetId"));
            Assert.Equal("1", Text(set, "Keep"));
            // Notes was not changed, so the SET omits it and Text returns null.
            Assert.Null(Text(set, "Notes"));
        }

        [Fact]
        public void CompressionRoundTrip()
        {
            // The 2000 repeated characters make the encoded form shorter. The accented and CJK
            // characters and the escaped entity check that the text survives the round trip
            // exactly.
            string text = "<rmRequest><Notes>" + new string('x', 2000) + " \u00e9\u4e2d &amp;</Notes></rmRequest>";
            string encoded = ReplayManagerCompression.Encode(text);

            Assert.True(encoded.Length < text.Length);
            Assert.Equal(text, ReplayManagerCompression.Decode(encoded));
            Assert.Throws<FormatException>(() => ReplayManagerCompression.Decode("<not encoded>"));
        }
    }
}
