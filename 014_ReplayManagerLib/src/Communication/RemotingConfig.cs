using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Timers;
using Galnoren.Common.Logging;

namespace ReplayManagerLib.Communication
{
	public class RemotingConfig : IDisposable
	{
		int port = 27333;
		string remotingName = string.Empty;
		string remotingLastError = string.Empty;
		string channelName = "galnoren";
		string applicationName = "GalnorenReplayManager";
		string applicationName2 = "GalnorenReplayManager";
		string remotingListenUri = string.Empty;
		Type remotingType;
		/// <summary>
		/// Defaults to the local machine name; SetupClientSide rewrites a bare IPv6 literal such as
		/// "fe80::1" into "[fe80::1]", and the property then returns the bracketed form.
		/// </summary>
		string remotingDestination = Environment.MachineName;

		HttpServerChannel listenerChannel;
		HttpServerChannel listenerChannelIPv6;
		HttpClientChannel clientChannel;
		ILease remotingLease;
		System.Timers.Timer remotingLeaseTimer;
		RealProxy remotingRealProxy;
		object remotingTransparentProxy;
		/// <summary>
		/// Counts timer ticks in a row that failed with RemotingException or WebException; a
		/// success or any other exception resets it.
		/// </summary>
		volatile int consecutiveExceptions = 0;
		/// <summary>
		/// MinValue makes the first timer exception always get logged; later ones are logged at
		/// most once per hour.
		/// </summary>
		DateTime lastTimerException = DateTime.MinValue;
		bool disposed = false;
		#region IDisposable Members

		/// <summary>
		/// Every teardown error is swallowed so the finalizer can call this safely, and disposed is
		/// set even when teardown throws.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
				try
				{
					if (clientChannel != null)
					{
						StopClientSide();
					}

					if (listenerChannel != null || listenerChannelIPv6 != null)
					{
						StopServerSide();
					}
				}
				catch { }

				disposed = true;
			}
		}

		~RemotingConfig()
		{
			Dispose();
		}
	#endregion
		#region Public Properties

		public int RemotingPort
		{
			get { return port; }
			set { port = value; }
		}

		public Type RemotingType
		{
			get { return remotingType; }
			set { remotingType = value; }
		}

		public string RemotingServiceName
		{
			get { return remotingName; }
			set { remotingName = value; }
		}

		/// <summary>
		/// Reads "Success" after a setup succeeds, a fixed message when no channel could be
		/// created, or the full exception text otherwise.
		/// </summary>
		public string RemotingLastError
		{
			get { return remotingLastError; }
		}

		public string RemotingChannelName
		{
			get { return channelName; }
			set { channelName = value; }
		}

		public string RemotingApplicationName
		{
			get { return applicationName; }
			set { applicationName = value; }
		}

		public string RemotingUri
		{
			get { return remotingListenUri; }
			set { remotingListenUri = value; }
		}

		public string RemotingDestination
		{
			get { return remotingDestination; }
			set { remotingDestination = value; }
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Returns true once at least one of the two channels was created and the service type is
		/// registered. Any existing listener channels are stopped first so the port can be bound
		/// again.
		/// </summary>
		public bool SetupServerSide()
		{
			try
			{
				if (listenerChannel != null || listenerChannelIPv6 != null)
				{
					StopServerSide();
				}

				remotingListenUri = string.Format("http://{0}:{1}/{2}/{3}",
					remotingDestination, port,
					applicationName, remotingName);

				IDictionary sinkProps = new Hashtable();
				// Low limits the server to deserializing the restricted set of types that Low
				// allows.
				sinkProps ["typeFilterLevel"] = "Low";

				ListDictionary channelProps = new ListDictionary();
				bool listening = false;
				try
				{
					channelProps.Add("name", channelName);
					channelProps.Add("port", port);
					// no bindTo: the default is every IPv4 address, and Mono answers every call with 400 on a channel given one
					listenerChannel = new HttpServerChannel(
						channelProps,
						new BinaryServerFormatterSinkProvider(sinkProps, null));

					// If a channel with this name is already registered, the new one is not
					// registered, but the IPv4 side is still counted as listening.
					if (ChannelServices.GetChannel(channelName) == null)
					{
						ChannelServices.RegisterChannel(listenerChannel, false);
					}
					listening = true;
				}
				catch (Exception ex)
				{
					Logger.WriteLog("Unable to create IPv4 remoting channel.  Exception: {0}", ex.Message);
				}

				// The IPv6 channel needs its own name, channelName plus "IPv6", because registered
				// channel names must differ. A failure on either side is only logged; setup fails
				// only when both fail.
				try
				{
					channelProps.Clear();
					string ipv6ChannelName = channelName + "IPv6";
					channelProps.Add("name", ipv6ChannelName);
					channelProps.Add("port", port);
					channelProps.Add("bindTo", "[::]");
					listenerChannelIPv6 = new HttpServerChannel(
						channelProps,
						new BinaryServerFormatterSinkProvider(sinkProps, null));

					if (ChannelServices.GetChannel(ipv6ChannelName) == null)
					{
						ChannelServices.RegisterChannel(listenerChannelIPv6, false);
					}
					listening = true;
				}
				catch (Exception ex)
				{
					Logger.WriteLog("Unable to create IPv6 remoting channel.  Exception: {0}", ex.Message);
				}

				if (!listening)
				{
					remotingLastError = "Unable to create remoting channel.";
					return false;
				}

				if (RemotingConfiguration.ApplicationName != applicationName)
				{
					RemotingConfiguration.ApplicationName = applicationName;
				}
				// With SingleCall, every remote call is served by a new instance of remotingType.
				RemotingConfiguration.RegisterWellKnownServiceType(remotingType, remotingName, WellKnownObjectMode.SingleCall);

				remotingLastError = "Success";

				return true;
			}
			catch (Exception ex)
			{
				remotingLastError = ex.ToString();
				return false;
			}
		}

		public bool SetupClientSide()
		{
			try
			{
				// A colon means an IPv6 address, which must be bracketed in a URI; host names and
				// IPv4 addresses are left unchanged.
				if (remotingDestination.Contains(":"))
				{
					if (!remotingDestination.StartsWith("["))
						remotingDestination = "[" + remotingDestination;
					if (!remotingDestination.EndsWith("]"))
						remotingDestination += "]";
				}

				remotingListenUri = string.Format("http://{0}:{1}/{2}/{3}",
					remotingDestination, port,
					applicationName, remotingName);

				IDictionary sinkProps = new Hashtable();
				sinkProps["typeFilterLevel"] = "Full";

				ListDictionary channelProps = new ListDictionary();
				channelProps.Add("name", channelName);
				channelProps.Add("port", 0);
				// Mono keeps the connection of each call open: with no limit per server, later calls do not wait for one.
				channelProps.Add("clientConnectionLimit", int.MaxValue);
				// Mono's client stops waiting for an answer after 100 s unless a timeout is set; it waits as long as on Windows.
				channelProps.Add("timeout", int.MaxValue);

				clientChannel =
					new HttpClientChannel(
						channelProps,
						new BinaryClientFormatterSinkProvider());

				if (ChannelServices.GetChannel(channelName) == null)
				{
					ChannelServices.RegisterChannel(clientChannel, false);
				}

				if (RemotingConfiguration.ApplicationName != applicationName)
				{
					RemotingConfiguration.ApplicationName = applicationName;
				}

				// The timer is created disabled, and GetActivator enables it once a lease has been
				// obtained; it fires every 30 s.
				remotingLeaseTimer = new System.Timers.Timer(30 * 1000);
				remotingLeaseTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
				remotingLeaseTimer.AutoReset = true;
				remotingLeaseTimer.Enabled = false;

				remotingLastError = "Success";
				return true;
			}
			catch (Exception ex)
			{
				remotingLastError = ex.ToString();
				return false;
			}
		}

		/// <summary>
		/// Each channel is stopped in its own try, so an IPv4 failure does not prevent the IPv6
		/// channel from being stopped. A field is nulled only when its stop succeeds.
		/// </summary>
		void StopServerSide()
		{
			try
			{
				if (listenerChannel != null)
				{
					ChannelServices.UnregisterChannel(listenerChannel);
					listenerChannel.StopListening(remotingListenUri);
					listenerChannel = null;
				}
			}
			catch { }

			try
			{
				if (listenerChannelIPv6 != null)
				{
					ChannelServices.UnregisterChannel(listenerChannelIPv6);
					listenerChannelIPv6.StopListening(remotingListenUri);
					listenerChannelIPv6 = null;
				}
			}
			catch { }
		}

		/// <summary>
		/// The timer is stopped first so OnTimedEvent no longer touches the lease while it is
		/// cleared. This method also runs on the timer thread when too many consecutive errors
		/// occur.
		/// </summary>
		void StopClientSide()
		{
			try
			{
				if (remotingLeaseTimer != null)
				{
					try
					{
						remotingLeaseTimer.Enabled = false;
						remotingLeaseTimer.Dispose();
					}
					catch { }

					remotingLeaseTimer = null;
				}

				try
				{
					ChannelServices.UnregisterChannel(clientChannel);
				}
				catch { }

				clientChannel = null;

				// asked of the type, not the proxy: a proxy passes any interface cast, and the remote call to a
				// Dispose the type lacks gets no answer from Mono's server channel (the client waits 100 s)
				if (remotingTransparentProxy != null && typeof(IDisposable).IsAssignableFrom(remotingType))
				{
					try
					{
						(remotingTransparentProxy as IDisposable).Dispose();
					}
					catch { }
				}

				remotingTransparentProxy = null;
				remotingLease = null;
				remotingRealProxy = null;
				consecutiveExceptions = 0;
			}
			catch {	}
		}

		/// <summary>
		/// Returns null, with no error logged, when SetupClientSide has not created a channel; it
		/// also returns null after an exception, which is logged. Activator.GetObject only builds a
		/// proxy. The lifetime-service query afterwards is the first step that reaches the server.
		/// </summary>
		public object GetActivator()
		{
			object o = null;
			try
			{
				if (clientChannel != null)
				{

					remotingListenUri = string.Format("http://{0}:{1}/{2}/{3}",
						remotingDestination,
						port,
						applicationName, remotingName);

					o = Activator.GetObject(remotingType, remotingListenUri);

					if (remotingLeaseTimer != null)
					{
						remotingRealProxy = RemotingServices.GetRealProxy(o);
						remotingTransparentProxy =
							remotingRealProxy.GetTransparentProxy();
						remotingLease =
							(ILease)((MarshalByRefObject)remotingTransparentProxy).GetLifetimeService();
						remotingLeaseTimer.Enabled = true;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLog(ex.ToString());
			}

			return o;
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Every 30 s, an active lease with 60 s or less left is renewed for 300 s. For example, 45
		/// s remaining leads to Renew(300 s), while 90 s remaining leaves the lease untouched.
		/// </summary>
		private void OnTimedEvent(object source, ElapsedEventArgs e)
		{
			try
			{
				if (remotingLease != null)
				{
					TimeSpan clt = remotingLease.CurrentLeaseTime;
					double totalSeconds = clt.TotalSeconds;

					if (remotingLease.CurrentState == LeaseState.Active && totalSeconds <= 60)
					{
						remotingLease.Renew(TimeSpan.FromSeconds(300));
					}
				}

				consecutiveExceptions = 0;
			}
			catch (Exception ex)
			{
				try
				{
					DateTime now = DateTime.Now;
					if ((now - lastTimerException).TotalHours > 1)
					{
						Logger.WriteLog("Exception caught during timer loop: {0}", ex);
						lastTimerException = now;
					}

					// Only remoting or web errors count toward shutdown. The eleventh one in a
					// row, about 5.5 minutes of 30 s ticks, stops the client, and another
					// exception type resets the count.
					if (ex is RemotingException || ex is WebException)
					{
						if (++consecutiveExceptions > 10)
						{
							Logger.WriteLog("Shutting down remoting client due to multiple consecutive exceptions.  This may be normal behaviour or could be a sign of a networking or configuration problem.");
							StopClientSide();
						}
					}
					else
					{
						consecutiveExceptions = 0;
					}
				}
				catch { }
			}
		}
		#endregion
	}
}
