/*
 * Holds connection settings and session credentials for one storage system, and caches details
 * read from it. A session is held as either a request key or a session handle: Connect builds an
 * instance, calls CreateSession, and returns it only when one of the two was set. Each remote call
 * passes the instance itself to NorvaNorFactory, and ErrorString, ErrorCode and CommandResult are
 * public settable state that other code fills in. Version loads controller data lazily and reloads
 * it once the cache time has passed, while SerialNumber is fetched once and kept.
 */
using System;
using System.Collections.Generic;

using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI
{
	/// <summary>
	/// class to communicate with a storage system
	/// </summary>
	public class StorageCenter
	{
		/// <summary>
		/// Age after which Version re-reads the controllers; a list loaded 6 h 1 min ago is fetched
		/// again on the next read.
		/// </summary>
		private static readonly TimeSpan DEFAULT_CACHE_TIME = new TimeSpan(6, 0, 0);

		/// <summary>
		/// Fixed culture, so parsing and formatting do not depend on the host's culture;
		/// GalnorenObject parses CreateTime and ModifyTime with it.
		/// </summary>
		private static readonly System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");

		public static System.Globalization.CultureInfo CultureInfo
		{
			get
			{
				return StorageCenter.cultureInfo;
			}
		}

		private string host;

		private bool useSSL = true;
		private string user = "Admin";
		private string password = "mmm";

		private int port = 8080;

		/// <summary>
		/// hasSCSession treats null and empty the same way, so the different initial values of
		/// these two fields both mean no credential.
		/// </summary>
		private string requestKey;
		private string sessionHandle = string.Empty;

		/// <summary>
		/// Zero means not fetched yet; SerialNumber queries the system while the value stays zero.
		/// </summary>
		private uint serialNumber;

		private int retryCount = 1;

		protected String errorStr = "";
		protected int errorCode;
		private XMLResult commandResult = null;

		//Cached Information
		private System.DateTime controllersUpdateTime = DateTime.MinValue;
		/// <summary>
		/// Cache read by Version; a null or empty list causes a fetch on every Version read.
		/// </summary>
		private List<StorageSystem.ControllerObject> controllers = null;

		public StorageCenter(string iHost, string iUser, string iPassword)
		{
			this.host = iHost;
			this.user = iUser;
			this.password = iPassword;
		}

		/// <summary>
		/// The prefix decides which credential the value becomes; any other value is stored as a
		/// request key.
		/// </summary>
		public StorageCenter(string iHost, string iRequestKeyOrHandle)
		{
			this.host = iHost;
			if (iRequestKeyOrHandle.StartsWith(@"mod_auth_sc"))
				this.sessionHandle = iRequestKeyOrHandle;
			else
				this.requestKey = iRequestKeyOrHandle;
		}

		/// <summary>
		/// Copies connection details, credentials and the serial number; the new instance starts
		/// with its own error state and an empty controller cache.
		/// </summary>
		public StorageCenter(StorageCenter iSystemCom)
		{
			this.host = iSystemCom.host;
			this.port = iSystemCom.port;
			this.user = iSystemCom.user;
			this.password = iSystemCom.password;
			this.requestKey = iSystemCom.requestKey;
			this.serialNumber = iSystemCom.serialNumber;
			this.sessionHandle = iSystemCom.sessionHandle;
		}

		public static StorageCenter Connect(string iSystemComName, string iUserName, string iPassword)
		{
			// A null or blank host returns null without touching the network.
			if (iSystemComName == null || iSystemComName.Trim().Length == 0)
				return null;

			// A null user or password falls back to the same defaults the fields start with.
			string user = iUserName == null ? "Admin" : iUserName;

			string pass = iPassword == null ? "mmm" : iPassword;
			
			try
			{
				StorageCenter com = new StorageCenter(iSystemComName, user, pass);

				/// Establish connection
				com.CreateSession();

				/// be sure the key was returned
				if (com.hasSCSession)
					return com;

				// Reached when CreateSession stored neither credential; throwing sends it through
				// the catch, so it is logged and returns null like other failures.
				throw new Exception();
			}
			catch (Exception e)
			{
				Logger.WriteError("Connection failed to Storage Center '{0}', internal error: {1}", iSystemComName, e.Message);
				return null;
			}
		}

		public static int ConnectionTimeout
		{
			get
			{
				// The timeout is static on the factory, so setting it affects every instance.
				return NorvaNorFactory.Timeout;
			}

			set
			{
				NorvaNorFactory.Timeout = value;
			}
		}

		public static bool Ping(string host)
		{
			return NorvaNorFactory.PingSystem(host);
		}

		public bool Ping()
		{
			return NorvaNorFactory.PingSystem(this);
		}

		public bool VerifySession()
		{
			try
			{
				return NorvaNorFactory.VerifySession(this);
			}
			catch
			{
				return false;
			}
		}

		public void CreateSession()
		{
			// Does nothing if a credential already exists; both must be cleared before a new
			// session can be requested.
			if (!hasSCSession)
			{
				string result = NorvaNorFactory.CreateSessionWithSecurityHandle(this);

				if (!String.IsNullOrEmpty(result))
				{
					// Uses Contains, whereas the constructor uses StartsWith, to recognise a
					// handle in the factory's result.
					if (result.Contains(@"mod_auth_sc"))
						this.sessionHandle = result;
					else
						this.requestKey = result;
				}
			}
		}

		public void DeleteSession()
		{
			// Only handle-based sessions are deleted here; a request key is left as it is.
			if (String.IsNullOrEmpty(sessionHandle) == false)
				NorvaNorFactory.DeleteSession(this);
		}

		public void ResetErrorStatus()
		{
			errorStr = "";
			errorCode = 0;
		}

		/// <summary>
		/// System Name (IP or Hostname)
		/// </summary>
		public string Host
		{
			get
			{
				return host;
			}
			set
			{
				host = value;
			}
		}

		/// <summary>
		/// User
		/// </summary>
		public string User
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}

		/// <summary>
		/// Password
		/// </summary>
		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		/// <summary>
		/// Use SSL Certificate to connect to the storage center
		/// </summary>
		public bool UseSecureConnection
		{
			get
			{
				return useSSL;
			}
			set
			{
				useSSL = value;
			}

		}

		/// <summary>
		/// Set true if LDAP Support is activated
		/// </summary>
		public bool LDAPSupport 
		{
			get
			{
				// Reading this property may open a session as a side effect.
				if(!hasSCSession)
					CreateSession();

				if (string.IsNullOrEmpty(sessionHandle))
					return false;

				return sessionHandle.Contains(@"mod_auth_sc");

			}
		}


		/// <summary>
		/// Port to connect to
		/// </summary>
		public int Port
		{
			get
			{
				return port;
			}
			set
			{
				port = value;
			}
		}

		public string RequestKey
		{
			get
			{
				return requestKey;
			}
			set
			{
				requestKey = value;
			}
		}

		public string SessionHandle
		{
			get
			{
				return sessionHandle;
			}

			set
			{
				sessionHandle = value;
			}
		}

		/// <summary>
		/// Number of times do do the command until successful
		/// </summary>
		public int RetryCount
		{
			get
			{
				return retryCount;
			}
			set
			{
				retryCount = value;
			}
		}

		public String ErrorString
		{
			set
			{
				errorStr = value;
			}
			get
			{
				return errorStr;
			}
		}

		public int ErrorCode
		{
			set
			{
				errorCode = value;
			}
			get
			{
				return errorCode;
			}
		}

		/// <summary>
		/// Raw Xml result of the last command
		/// </summary>
		public XMLResult CommandResult
		{
			get
			{
				return commandResult;
			}

			set
			{
				commandResult = value;
			}
		}

		public bool hasSCSession
		{
			get
			{
				return (String.IsNullOrEmpty(requestKey) == false || String.IsNullOrEmpty(sessionHandle) == false);
			}
		}

		public bool IsVer5AndHigher
		{
			get
			{

				if (this.Version == null)
					return false;

				if (this.Version.Major < 5)
					return false;

				return true;
			}
		}

		public bool IsAtLeast(int major, int minor)
		{
			if (this.Version == null)
				return false;

			// Example: with version 6.2, IsAtLeast(5, 9) is true because 6 > 5, and IsAtLeast(6,
			// 3) is false because the minor 2 < 3.
			if (this.Version.Major > major)
				return true;
			if (this.Version.Major == major && this.Version.Minor >= minor)
				return true;

			return false;
		}


		public System.Version Version
		{
			get
			{
				if (controllers == null || controllers.Count == 0 || System.DateTime.Now - controllersUpdateTime > DEFAULT_CACHE_TIME)
					ForceUpdateVersionInfo();

				if (controllers == null || controllers.Count == 0)
					return null;

				// Reports the first controller's version; a mismatch between controllers is only
				// logged in ForceUpdateVersionInfo.
				return controllers[0].Version;
			}
		}

		public void ForceUpdateVersionInfo()
		{
			string[] controllerAttributes = new string[] { StorageSystem.ControllerObject.ATTRIBUTE_VersionBuild,
													StorageSystem.ControllerObject.ATTRIBUTE_VersionMajor,
													StorageSystem.ControllerObject.ATTRIBUTE_VersionMinor,
													StorageSystem.ControllerObject.ATTRIBUTE_VersionPatch,
													StorageSystem.ControllerObject.ATTRIBUTE_Index,
													StorageSystem.ControllerObject.ATTRIBUTE_HardwareSN,
													StorageSystem.ControllerObject.ATTRIBUTE_SystemSN};

			controllers = StorageSystem.ControllerObject.GetBulk(this, controllerAttributes);
			controllersUpdateTime = DateTime.Now;

			// Each other controller is compared with controllers[0] and only a warning is logged,
			// so the list is stored either way.
			if (controllers != null && controllers.Count > 1)
			{
				for (int i = 1; i < controllers.Count; i++)
					if (!controllers[0].Version.Equals(controllers[i].Version))
						Logger.WriteWarning(string.Format("Storage Center System {0} has controllers with different versions. SN {1} has version {2} while SN {3} has version {4}",
											controllers[0].SystemSN, controllers[0].HardwareSN, controllers[0].Version, controllers[i].HardwareSN, controllers[i].Version));
			}
            
        }

		public uint SerialNumber
		{
			get
			{
				if (serialNumber == 0)
				{
					StorageSystem.SystemObject so = StorageSystem.SystemObject.Get(this);

					// If Get returns null the value stays zero, so the next read queries again.
					if (so != null)
						serialNumber = so.SerialNumber;
				}

				return serialNumber;
			}
		}
	}
}
