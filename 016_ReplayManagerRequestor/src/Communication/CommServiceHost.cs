/*
 * Abstract base that hosts one WCF service over HTTPS and reports its lifecycle through four
 * events. A subclass supplies the service name, the service and contract types, and the HTTP
 * client credential type, and may override the message size limit. StartService builds a new
 * ServiceHost on every real start. The host gets a WSDL page over plain HTTP on the next port up,
 * a metadata exchange endpoint, and the contract endpoint on a transport-secured
 * WS2007HttpBinding. StopService closes it again. Both methods report failure through the Errored
 * event and a false return instead of throwing. State and the binding properties let callers
 * inspect the host without touching the ServiceHost.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Common;
using ReplayManagerAPI;
using ReplayManagerCommon.Utils;
using System.Xml;

namespace ReplayManagerRequestor.Communication
{
    public abstract class CommServiceHost
    {
        /// <summary>
        /// Every raiser below checks for null before invoking, so raising an event with no
        /// subscribers does nothing. The Exception event is raised only by subclasses through
        /// OnServiceException.
        /// </summary>
        public event EventHandler<CommServiceEventArgs> ServiceStartedEventHandler;
        public event EventHandler<CommServiceEventArgs> ServiceStoppedEventHandler;
        public event EventHandler<CommServiceEventArgs> ServiceErroredEventHandler;
        public event EventHandler<CommServiceEventArgs> ServiceExceptionEventHandler;

        private void OnServiceStopped()
        {
            if (ServiceStoppedEventHandler != null)
            {
                ServiceStoppedEventHandler(this, new CommServiceEventArgs());
            }
        }

        public void OnServiceStarted()
        {
            if (ServiceStartedEventHandler != null)
            {
                ServiceStartedEventHandler(this, new CommServiceEventArgs());
            }

        }

        protected void OnServiceErrored(string errorString)
        {
            if (ServiceErroredEventHandler != null)
            {
                ServiceErroredEventHandler(this, new CommServiceEventArgs(errorString));
            }

        }

        protected void OnServiceException(Exception exception)
        {
            if (ServiceExceptionEventHandler != null)
            {
                ServiceExceptionEventHandler(this, new CommServiceEventArgs(exception));
            }

        }

        private string serviceName = string.Empty;
        /// <summary>
        /// Each subclass decides how HTTP clients authenticate; StartService copies this value into
        /// the binding's transport security.
        /// </summary>
        protected abstract HttpClientCredentialType HttpClientCredentialType
        {
            get;
        }

        public CommServiceHost(string name, Type serviceType, Type interfaceType)
        {
            serviceName = name;
            this.serviceType = serviceType;
            this.interfaceType = interfaceType;
        }

        private ServiceHost serviceHost;
        private Type serviceType;
        private Type interfaceType;
        /// <summary>
        /// The port and address are static, so every host in the process binds to the same port and
        /// host name and is told apart only by its service name in the URL path.
        /// </summary>
        private static int port = 27444;
        /// <summary>
        /// Reports Closed until StartService has created a host, so callers can poll this before
        /// the first start without a null check.
        /// </summary>
        public CommunicationState State
        {
            get
            {
                if (serviceHost != null)
                {
                    return serviceHost.State;
                }
                else
                {
                    return CommunicationState.Closed;
                }
            }
        }

        public int BindingPort { get { return port; } }

        private static string address = "*";
        public string BindingAddress { get { return address; } }

        /// <summary>
        /// Returns true without rebuilding when the host is already Opened. In any other state,
        /// including after StopService, it builds a fresh ServiceHost, because a closed WCF host
        /// cannot be reopened.
        /// </summary>
        public bool StartService()
        {
            if (serviceHost != null && serviceHost.State == CommunicationState.Opened)
            {
                return true;
            }

            try
            {
                // The per-user adjustment is assigned as the service's callback before the host is
                // created, so it is in place before any call can arrive.
                ReplayManagerService.AdjustBindingCallback = new AdjustBinding(RmApiUtil.AdjustBindingPerUser);

                // Setup the URL
                string addr = address;
                // The wildcard or an empty address is replaced by the machine's DNS host name, and
                // by localhost if that lookup comes back empty, because a wildcard cannot appear
                // in a URI.
                if (addr == "*" || string.IsNullOrEmpty(addr))
                {
                    addr = System.Net.Dns.GetHostName();
                    if (string.IsNullOrEmpty(addr))
                    {
                        addr = "localhost";
                    }
                }
                // The service URL is HTTPS on port 27444 with the service name as its path. The
                // endpoints below are placed relative to this base.
                Uri mexUrl = new Uri(string.Format(@"https://{0}:{1}/{2}", addr, port, serviceName));

                serviceHost = new ServiceHost(serviceType, mexUrl);
                serviceHost.Description.Namespace = "http://replaymanager.example/";
                
                // add the wsdl behavior
                ServiceMetadataBehavior serviceMetadataBehavior = new ServiceMetadataBehavior();
                serviceMetadataBehavior.HttpGetEnabled = true;
                // Metadata is served over plain HTTP on port plus one (27445 with the default
                // port) at the service path with /wsdl appended, so it does not collide with the
                // HTTPS listener on 27444.
                serviceMetadataBehavior.HttpGetUrl = new Uri( string.Format("http://{0}:{1}/{2}/wsdl", addr, port+1, serviceName));
                serviceHost.Description.Behaviors.Add(serviceMetadataBehavior);

                // Fault details stay off unless the configuration value
                // IncludeExceptionDetailInFaults is above zero. The default of 0 keeps them off
                // when the setting is missing. A failure while setting it is logged and does not
                // stop startup.
                if (XmlConfig.GetNamedInt("IncludeExceptionDetailInFaults", 0) > 0)
                {
                    try
                    {
                        ServiceDebugBehavior serviceDebugBehavior =
                         serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();
                        if (serviceDebugBehavior == null)
                        {
                            serviceDebugBehavior = new ServiceDebugBehavior();
                            serviceDebugBehavior.IncludeExceptionDetailInFaults = true;
                            serviceHost.Description.Behaviors.
                                        Add(serviceDebugBehavior);
                        }
                        else
                        {
                            serviceDebugBehavior.IncludeExceptionDetailInFaults = true;
                        }
    
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog("Unable to set ServiceDebugBehavior IncludeExceptionDetailInFaults to true:  {0}", ex);
                    }
                }

                // The metadata exchange endpoint sits at the relative address mex under the HTTPS
                // base URL.
                serviceHost.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexHttpsBinding(), "mex");

                WS2007HttpBinding binding = new WS2007HttpBinding() { Name = "HttpBinding" };
                binding.Security.Mode = SecurityMode.Transport;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType;
                binding.Namespace = serviceHost.Description.Namespace;
                binding.MaxReceivedMessageSize = this.MaxReceivedMessageSize;
                // Maximum reader quotas lift the XML limits on string length, array size and
                // nesting depth, so large payloads up to MaxReceivedMessageSize can be read.
                binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                // If the per-machine adjustment throws, the error is logged and the unadjusted
                // binding configured above is used.
                try
                {
                    binding = (WS2007HttpBinding)RmApiUtil.AdjustBindingPerLocalMachine(binding);
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("{0}", ex);
                }

                // The contract endpoint uses the base URL itself. The Started event fires only
                // after Open succeeds, so subscribers never see Started for a host that failed to
                // open.
                serviceHost.AddServiceEndpoint(interfaceType, (System.ServiceModel.Channels.Binding)binding, mexUrl);
                serviceHost.Open();
                OnServiceStarted();
                return true;
            }
            catch (Exception e)
            {
                // Any failure during setup or Open is turned into an Errored event and a false
                // return. The ServiceHost that was created stays assigned, so State then reports
                // that host's own state.
                OnServiceErrored(string.Format("Exception starting service: {0}", e.Message));
                Logger.WriteLog("{0}", e);
                return false;
            }

        }

        /// <summary>
        /// Closes only an Opened host. In every other state it returns true with nothing to do. The
        /// Stopped event fires only after Close returns; a Close exception raises Errored and
        /// returns false.
        /// </summary>
        public bool StopService()
        {
            if (serviceHost != null && serviceHost.State == CommunicationState.Opened)
            {
                try
                {
                    serviceHost.Close();
                    OnServiceStopped();
                }
                catch (Exception e)
                {
                    OnServiceErrored(string.Format("Exception stopping service: {0}", e.Message));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The default cap is int.MaxValue widened to long. Subclasses can override it to limit
        /// incoming message size.
        /// </summary>
        protected virtual long MaxReceivedMessageSize
        {
            get 
            {
                return (long)int.MaxValue;
            }
        }

    }
}
