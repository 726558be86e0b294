using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using ReplayManagerAPI.CredentialAuthorizationService;
using ReplayManagerAPI.Exceptions;
using ReplayManagerAPI.RMService;
using ReplayManagerAPI.Server;
using ReplayManagerAPI.WindowsAuthorizationService;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("011_ReplayManagerAPI.Tests")]

namespace ReplayManagerAPI
{
    /// <summary>
    /// Raised after a log-in to a service; a handler sets Blocked (and ExceptionMessage) to refuse
    /// the connection.
    /// </summary>
    public class NewAuthorizationEventArgs : EventArgs
    {
        public NewAuthorizationEventArgs(string hostName, ReplayManagerServiceHostType hostType, RMVersion rmVersion)
        {
            HostName = hostName;
            HostType = hostType;
            RmVersion = rmVersion;
        }

        public string HostName { get; private set; }
        public ReplayManagerServiceHostType HostType { get; private set; }
        public RMVersion RmVersion { get; private set; }
        public bool Blocked { get; set; }
        public string ExceptionMessage { get; set; }
    }

    /// <summary>
    /// Raised when the service refuses the key of a connection; a handler that logs in again sets
    /// Handled, and the command is sent once more.
    /// </summary>
    public class AuthorizationExpiredEventArgs : EventArgs
    {
        public AuthorizationExpiredEventArgs(string hostName)
        {
            HostName = hostName;
        }

        public string HostName { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// One logged-in connection to the Replay Manager service on a host: the WCF client of the
    /// RMService contract and the key that the CredAuth or WinAuth service handed out, which travels
    /// with every call as a message header.
    /// </summary>
    public class ReplayManagerService
    {
        /// <summary> API level of this client. </summary>
        public const int API_VERSION = RMVersion.ClientApiVersion;
        /// <summary> Port the service host listens on. </summary>
        public const int SERVICE_PORT = 27444;
        /// <summary> Names (address paths) of the three services on the host. </summary>
        public const string RMSERVICE_NAME = "RMService";
        public const string CREDAUTH_NAME = "CredAuth";
        public const string WINAUTH_NAME = "WinAuth";
        /// <summary> The message header that carries the key with each RMService call. </summary>
        public const string AUTHKEY_HEADER = "AuthKey";
        public const string AUTHKEY_NAMESPACE = "http://replaymanager.galnoren.com/";
        /// <summary> Fault code the service uses when it refuses a key. </summary>
        public const string AUTHFAULT_CODE = "AuthorizationFailed";

        private static readonly object syncRoot = new object();
        private static readonly Dictionary<string, ReplayManagerService> connections = new Dictionary<string, ReplayManagerService>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, ReplayManagerServiceHostType> hostTypes = new Dictionary<string, ReplayManagerServiceHostType>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Lets the caller change the binding (timeouts, sizes, security) before a client is made.
        /// </summary>
        public static AdjustBinding AdjustBindingCallback { get; set; }

        public static event EventHandler<NewAuthorizationEventArgs> NewAuthorization;
        public static event EventHandler<AuthorizationExpiredEventArgs> AuthorizationExpired;

        private readonly RMService.RMService channel;
        private readonly string authKey;

        internal ReplayManagerService(string hostName, RMService.RMService channel, string authKey)
        {
            HostName = hostName;
            this.channel = channel;
            this.authKey = authKey;
        }

        public string HostName { get; private set; }

        #region Static connection management
        /// <summary>
        /// The connection to a host, logging in with the current Windows account when there is none.
        /// </summary>
        public static ReplayManagerService GetService(string hostName)
        {
            lock (syncRoot)
            {
                ReplayManagerService service;
                if (connections.TryGetValue(hostName, out service))
                {
                    return service;
                }
            }
            return Authenticate(hostName);
        }

        public static bool HasConnection(string hostName)
        {
            lock (syncRoot)
            {
                return connections.ContainsKey(hostName);
            }
        }

        public static List<string> GetConnections()
        {
            lock (syncRoot)
            {
                return new List<string>(connections.Keys);
            }
        }

        /// <summary>
        /// Host type given or found at log-in or ping; Unknown when none is known.
        /// </summary>
        public static ReplayManagerServiceHostType GetHostTypeLookup(string hostName)
        {
            lock (syncRoot)
            {
                ReplayManagerServiceHostType hostType;
                return hostName != null && hostTypes.TryGetValue(hostName, out hostType) ? hostType : ReplayManagerServiceHostType.Unknown;
            }
        }

        private static void SetHostType(string hostName, ReplayManagerServiceHostType hostType)
        {
            if (hostType == ReplayManagerServiceHostType.Unknown)
            {
                return;
            }
            lock (syncRoot)
            {
                hostTypes[hostName] = hostType;
            }
        }

        /// <summary>
        /// Asks the service whether it answers; no log-in is needed. Connection failures are thrown
        /// (e.g. EndpointNotFoundException).
        /// </summary>
        public static bool Ping(string hostName, ReplayManagerServiceHostType optHostType = ReplayManagerServiceHostType.Unknown)
        {
            RMServiceClient client = CreateClient(hostName, HttpClientCredentialType.None, RMSERVICE_NAME, (binding, address) => new RMServiceClient(binding, address));
            try
            {
                bool result = WithoutSyncContext(() => client.Ping());
                SetHostType(hostName, optHostType);
                return result;
            }
            finally
            {
                CloseClient(client);
            }
        }

        /// <summary> Logs in with the current Windows account. </summary>
        public static ReplayManagerService Authenticate(string hostName)
        {
            return Authenticate(hostName, null, null, ReplayManagerServiceHostType.Unknown, false);
        }

        /// <summary> Logs in with a user name and password (Windows account when the name is empty). </summary>
        public static ReplayManagerService Authenticate(string hostName, string userName, string password)
        {
            return Authenticate(hostName, userName, password, ReplayManagerServiceHostType.Unknown, false);
        }

        /// <summary>
        /// Logs in and keeps the connection for the host. With replaceExisting an existing connection
        /// is dropped first, else it is returned as it is. Throws RMCredentialsRequiredException when
        /// the Windows account is not accepted, RMAuthorizationFailedException when the user name and
        /// password are not, and RMBlockedAuthorizationException when a NewAuthorization handler
        /// blocks the connection.
        /// </summary>
        public static ReplayManagerService Authenticate(string hostName, string userName, string password, ReplayManagerServiceHostType hostType, bool replaceExisting)
        {
            if (string.IsNullOrEmpty(hostName))
            {
                throw new ArgumentNullException("hostName");
            }

            ReplayManagerService existing;
            lock (syncRoot)
            {
                connections.TryGetValue(hostName, out existing);
            }
            if (existing != null)
            {
                if (!replaceExisting)
                {
                    return existing;
                }
                existing.Logout();
            }

            string key = GetAuthKey(hostName, userName, password);
            SetHostType(hostName, hostType);

            ReplayManagerService service = new ReplayManagerService(hostName,
                CreateClient(hostName, HttpClientCredentialType.None, RMSERVICE_NAME, (binding, address) => new RMServiceClient(binding, address)), key);

            string versionError;
            RMVersion version = RMVersion.GetBeforeAuthorization(service, out versionError);
            if (version != null && GetHostTypeLookup(hostName) == ReplayManagerServiceHostType.Unknown)
            {
                // No type given: the service's host OS name tells it.
                string hostOs = version.HostOsVersionString;
                SetHostType(hostName, hostOs.IndexOf("VMWARE", StringComparison.OrdinalIgnoreCase) >= 0 ? ReplayManagerServiceHostType.VMware
                    : hostOs.IndexOf("WINDOWS", StringComparison.OrdinalIgnoreCase) >= 0 ? ReplayManagerServiceHostType.Windows : ReplayManagerServiceHostType.Unknown);
            }
            if (version != null)
            {
                EventHandler<NewAuthorizationEventArgs> handler = NewAuthorization;
                if (handler != null)
                {
                    NewAuthorizationEventArgs args = new NewAuthorizationEventArgs(hostName, GetHostTypeLookup(hostName), version);
                    handler(null, args);
                    if (args.Blocked)
                    {
                        service.Logout();
                        throw new RMBlockedAuthorizationException(args.ExceptionMessage);
                    }
                }
            }

            lock (syncRoot)
            {
                connections[hostName] = service;
            }
            return service;
        }

        private static string GetAuthKey(string hostName, string userName, string password)
        {
            string key;
            if (string.IsNullOrEmpty(userName))
            {
                WinAuthClient winAuth = CreateClient(hostName, HttpClientCredentialType.Windows, WINAUTH_NAME, (binding, address) => new WinAuthClient(binding, address));
                try
                {
                    key = WithoutSyncContext(() => winAuth.GetAuthKey());
                }
                catch (Exception ex) when (ex is FaultException || ex is MessageSecurityException || ex is SecurityNegotiationException || ex is SecurityAccessDeniedException)
                {
                    throw new RMCredentialsRequiredException();
                }
                finally
                {
                    CloseClient(winAuth);
                }
                if (string.IsNullOrEmpty(key))
                {
                    throw new RMCredentialsRequiredException();
                }
                return key;
            }

            CredAuthClient credAuth = CreateClient(hostName, HttpClientCredentialType.None, CREDAUTH_NAME, (binding, address) => new CredAuthClient(binding, address));
            try
            {
                key = WithoutSyncContext(() => credAuth.GetAuthKey(userName, password));
            }
            catch (FaultException ex)
            {
                throw new RMAuthorizationFailedException(ex.Message);
            }
            finally
            {
                CloseClient(credAuth);
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new RMAuthorizationFailedException("Invalid user name or password.");
            }
            return key;
        }

        /// <summary>
        /// The binding the service host serves (WS2007HttpBinding over HTTPS, largest messages),
        /// after AdjustBindingCallback.
        /// </summary>
        private static Binding CreateBinding(string hostName, HttpClientCredentialType credentialType)
        {
            WS2007HttpBinding binding = new WS2007HttpBinding() { Name = "HttpBinding" };
            binding.Security.Mode = SecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = credentialType;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;

            AdjustBinding adjust = AdjustBindingCallback;
            return adjust != null ? adjust(binding, hostName) : binding;
        }

        private static T CreateClient<T>(string hostName, HttpClientCredentialType credentialType, string serviceName, Func<Binding, EndpointAddress, T> create)
        {
            Binding binding = CreateBinding(hostName, credentialType);
            return create(binding, CreateAddress(binding, hostName, serviceName));
        }

        /// <summary>
        /// https://host:27444/name; the scheme follows the binding (https unless AdjustBindingCallback
        /// turned transport security off).
        /// </summary>
        private static EndpointAddress CreateAddress(Binding binding, string hostName, string serviceName)
        {
            return new EndpointAddress(string.Format("{0}://{1}:{2}/{3}", binding.Scheme, hostName, SERVICE_PORT, serviceName));
        }

        /// <summary>
        /// Runs a service call with no SynchronizationContext: Mono's HttpWebRequest posts some of
        /// its continuations to the caller's context, so a call made on a UI thread, which blocks
        /// that thread until the reply, would wait for itself until it timed out.
        /// </summary>
        private static T WithoutSyncContext<T>(Func<T> call)
        {
            System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return call();
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        private static void CloseClient(ICommunicationObject client)
        {
            try
            {
                if (client.State == CommunicationState.Faulted)
                {
                    client.Abort();
                }
                else
                {
                    client.Close();
                }
            }
            catch
            {
                client.Abort();
            }
        }
        #endregion

        #region Connection calls
        /// <summary>
        /// Sends one encoded command and returns the reply as XML text (a compressed reply is
        /// decoded). When the service refuses the key, AuthorizationExpired is raised; if a handler
        /// logged in again the command is sent once more, else RMAuthorizationFailedException is
        /// thrown.
        /// </summary>
        internal string XmlCmd(string encodedCmd)
        {
            string reply;
            try
            {
                reply = Call(() => channel.XmlCmd(encodedCmd));
            }
            catch (FaultException ex) when (ex.Code != null && ex.Code.Name == AUTHFAULT_CODE)
            {
                lock (syncRoot)
                {
                    ReplayManagerService current;
                    if (connections.TryGetValue(HostName, out current) && current == this)
                    {
                        connections.Remove(HostName);
                    }
                }

                AuthorizationExpiredEventArgs args = new AuthorizationExpiredEventArgs(HostName);
                EventHandler<AuthorizationExpiredEventArgs> handler = AuthorizationExpired;
                if (handler != null)
                {
                    handler(this, args);
                }
                ReplayManagerService renewed = null;
                lock (syncRoot)
                {
                    connections.TryGetValue(HostName, out renewed);
                }
                if (!args.Handled || renewed == null || renewed == this)
                {
                    throw new RMAuthorizationFailedException(ex.Message, authKey);
                }
                return renewed.XmlCmd(encodedCmd);
            }
            return DecodeReply(reply);
        }

        /// <summary>
        /// Replies longer than a few hundred characters come GZip+base64 encoded; XML comes as is.
        /// A reply that is neither is handed on unchanged, so CommandResult reports it as an error.
        /// </summary>
        internal static string DecodeReply(string reply)
        {
            if (string.IsNullOrEmpty(reply) || reply.TrimStart().StartsWith("<"))
            {
                return reply;
            }
            try
            {
                return ReplayManagerCompression.Decode(reply);
            }
            catch (Exception ex) when (ex is FormatException || ex is System.IO.InvalidDataException)
            {
                return reply;
            }
        }

        public string GetVersionSummaryString()
        {
            return Call(() => channel.GetVersionSummaryString());
        }

        /// <summary>
        /// Ends the session on the service and forgets this connection.
        /// </summary>
        public void Logout()
        {
            lock (syncRoot)
            {
                ReplayManagerService current;
                if (connections.TryGetValue(HostName, out current) && current == this)
                {
                    connections.Remove(HostName);
                }
            }
            try
            {
                Call<object>(() => { channel.Logout(); return null; });
            }
            finally
            {
                ICommunicationObject communication = channel as ICommunicationObject;
                if (communication != null)
                {
                    CloseClient(communication);
                }
            }
        }

        /// <summary>
        /// Runs one call with the key in its message header.
        /// </summary>
        private T Call<T>(Func<T> call)
        {
            IClientChannel clientChannel = channel is RMServiceClient ? ((RMServiceClient)channel).InnerChannel : channel as IClientChannel;
            if (clientChannel == null)
            {
                return WithoutSyncContext(call);
            }
            using (new OperationContextScope(clientChannel))
            {
                OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(AUTHKEY_HEADER, AUTHKEY_NAMESPACE, authKey));
                return WithoutSyncContext(call);
            }
        }

        /// <summary>
        /// Keeps a connection made outside Authenticate (e.g. over another channel).
        /// </summary>
        internal static void AddConnection(ReplayManagerService service)
        {
            lock (syncRoot)
            {
                connections[service.HostName] = service;
            }
        }
        #endregion
    }
}
