using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ReplayManagerAPI.Extension;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Holds the details for a Storage Center
    /// </summary>
    public class RMStorageCenter : ReplayManagerObject
    {
        /// <summary>
        /// Object Type Definition
        /// </summary>
        public const string OBJECT_TYPE = "STORAGECENTER";

        /// <summary>
        /// Required attributes for the object
        /// </summary>
        public const string ATTR_SystemSN = "SystemSN";
        /// <summary>
        /// Replay Server's hostname or IP address where the Storage Center is registered
        /// </summary>
        public const string ATTR_HostName = "HostName";
        /// <summary>
        /// The user name credentials to allow communication with the Storage Center
        /// </summary>
        public const string ATTR_UserName = "UserName";

        /// <summary>
        /// Optional attributes for the object
        /// </summary>
        public const string ATTR_ServerName = "ServerName";
        /// <summary>
        /// Optional attributes for the object
        /// </summary>
        public const string ATTR_ServerIndex = "ServerIndex";
        /// <summary>
        /// Name Replay Manager knows this Storage Center by
        /// </summary>
        public const string ATTR_FriendlyName = "FriendlyName";
        /// <summary>
        /// The password credentials to allow communication with the Storage Center
        /// </summary>
        public const string ATTR_Password = "Password";
        /// <summary>
        /// The version of Replay Manager license required to run the Storage Center
        /// </summary>
        public const string ATTR_LicenseType = "LicenseType";

        #region license types
        /// <summary>
        /// Replay Manager license types of a Storage Center.
        /// </summary>
        public enum LicenseTypeEnum
        {
            /// <summary>
            /// Replay Manager v1.1 or greater no type set
            /// </summary>
            LEGACYUNLICENSED = 0,

            /// <summary>
            /// Replay Manager v1.1 or greater license type for Storage Center that is licensed
            /// </summary>
            LEGACYSCLICENSED = 1,

            /// <summary>
            /// DO NOT USE
            /// </summary>
            NODIRLICENSE = 2,

            /// <summary>
            /// The Storage Center is unlicensed for Replay Manager
            /// </summary>
            UNLICENSED = 3,

            /// <summary>
            /// The Storage Center is licensed for Replay Manager
            /// </summary>
            SCLICENSED = 4
        }
        #endregion
        #region constructors
        /// <summary>
        /// Constructor to build Storage Detail object
        /// </summary>
        private RMStorageCenter(XmlNodeList xmlNodes)
            : base(xmlNodes)
        { }
        #endregion constructors

        #region getKeyAttributeList

        /// <summary>
        /// returns the key attributes for this class
        /// </summary>
        /// <returns>list of key attributes</returns>
        protected override List<string> GetKeyAttributes()
        {
            // The serial number alone identifies a Storage Center.
            return new List<string>(1) { ATTR_SystemSN };
        }

        #endregion

        #region override methods

        /// <summary>
        /// returns the real object value.
        /// </summary>
        protected override string GetObjectType()
        {
            return RMStorageCenter.OBJECT_TYPE;
        }

        #endregion override methods

        #region public static get functions
        /// <summary>
        /// Gets a specific Storage Centers Details from the Replay Server
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <param name="systemSN">The serial number of the Storage Center</param>
        /// <returns>RMStorageDetail object</returns>
        public static RMStorageCenter Get(string hostName, uint systemSN)
        {
            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            Dictionary<string, string> attributes = new Dictionary<string, string>(1);
            attributes.Add(ATTR_SystemSN, systemSN.ToString());


            CommandResult result = CommandResult.GetCommandResult(service, OBJECT_TYPE, "GET", attributes);

            // Unlike GetBulk, this does not return on error. Any STORAGECENTER node still in the
            // result is returned, so a non-null object can come back while errorMessage is set.
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
            }

            foreach (XmlNodeList childNodes in result.GetChildNodes(OBJECT_TYPE))
            {
                return new RMStorageCenter(childNodes);
            }

            // Null here can mean an error or a serial number with no match; only errorMessage
            // tells the two apart.
            return null;
        }

        /// <summary>
        /// Gets all the Storage Centers Details from the Replay Server
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <returns>List of RMStorageDetail objects</returns>
        public static List<RMStorageCenter> GetBulk(string hostName)
        {
            CommandResult result = CommandResult.GetCommandResult(ReplayManagerService.GetService(hostName),
                                                                  OBJECT_TYPE, "GETBULK");

            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                // Null means failure, while an empty list means no Storage Centers are registered.
                return null;
            }

            List<RMStorageCenter> scList = new List<RMStorageCenter>();

            foreach (XmlNodeList childNodes in result.GetChildNodes(OBJECT_TYPE))
            {
                scList.Add(new RMStorageCenter(childNodes));
            }

            return scList;

        }

        /// <summary>
        /// Gets all the discovered Storage Centers from the Replay Server
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <returns>List of RMStorageDetail objects</returns>
        public static List<RMStorageCenter> GetBulkDiscovered(string hostName)
        {
            // GETDISCOVERED returns Storage Centers the service has found, as opposed to the
            // registered ones from GETBULK.
            CommandResult result = CommandResult.GetCommandResult(ReplayManagerService.GetService(hostName), OBJECT_TYPE, "GETDISCOVERED");

            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return null;
            }

            List<RMStorageCenter> scList = new List<RMStorageCenter>();

            foreach (XmlNodeList childNodes in result.GetChildNodes(OBJECT_TYPE))
            {
                scList.Add(new RMStorageCenter(childNodes));
            }

            return scList;
        }

        /// <summary>
        /// Gets the Storage Center's Server host list
        /// </summary>
        /// <param name="hostName">The Replay Manager's Host Name or IP Address.</param>
        /// <param name="scSN">The Storage Center's Serial Number</param>
        /// <param name="scHost">The Storage Center's Host Name or IP address</param>
        /// <param name="scUser">The Storage Center User Name to access the Storage Center</param>
        /// <param name="scPassword">The Storage Center Passwordto access the Storage Center</param>
        /// <returns>The Storage Center's Server host list</returns>
        protected static List<RMStorageCenterServer> GetServerListing(string hostName, uint? scSN, string scHost, string scUser, string scPassword)
        {
            // attrCount is calculated here but never read, so it has no effect on the request.
            int attrCount = 0;

            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            Dictionary<string, string> attributes = new Dictionary<string, string>(1);
            // Callers give either a serial number, for an already registered Storage Center, or
            // host and credentials, for one not yet registered. Empty values are left out, not
            // sent as empty attributes.
            if (scSN != null)
            {
                attributes.Add(RMStorageCenter.ATTR_SystemSN, scSN.ToString());
                attrCount = 3;
            }

            if (!String.IsNullOrEmpty(scHost))
            {
                attributes.Add(RMStorageCenter.ATTR_HostName, scHost);
                attrCount++;
            }

            if (!String.IsNullOrEmpty(scUser))
            {
                attributes.Add(RMStorageCenter.ATTR_UserName, scUser);
                attrCount++;
            }

            if (!String.IsNullOrEmpty(scPassword))
            {
                attributes.Add(RMStorageCenter.ATTR_Password, scPassword);
                attrCount++;
            }

            CommandResult result = CommandResult.GetCommandResult(service, OBJECT_TYPE, "GETSERVERS", attributes);

            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return null;
            }

            // Each SERVER node becomes one RMStorageCenterServer built by the internal node-list
            // constructor.
            List<XmlNodeList> serverNodes = result.GetChildNodes(RMStorageCenterServer.OBJECT_TYPE);
            List<RMStorageCenterServer> servers = new List<RMStorageCenterServer>();

            foreach (XmlNodeList childNodes in serverNodes)
            {
                servers.Add(new RMStorageCenterServer(childNodes));
            }

            return servers;
        }

        /// <summary>
        /// Gets the Storage Center's Server host list
        /// </summary>
        /// <param name="hostName">The Replay Manager's Host Name or IP Address.</param>
        /// <param name="scHost">The Storage Center's Host Name or IP address</param>
        /// <param name="scUser">The Storage Center User Name to access the Storage Center</param>
        /// <param name="scPassword">The Storage Center Passwordto access the Storage Center</param>
        /// <returns>The Storage Center's Server host list</returns>
        public static List<RMStorageCenterServer> GetServerListing(string hostName, string scHost, string scUser, string scPassword)
        {
            // Used before registration: the Storage Center is reached by host and credentials,
            // with no serial number.
            return GetServerListing(hostName, null, scHost, scUser, scPassword);
        }

        /// <summary>
        /// Gets the Storage Center's Server host list
        /// </summary>
        /// <param name="hostName">The Replay Manager's Host Name or IP Address.</param>
        /// <returns>The Storage Center's Server host list</returns>
        public List<RMStorageCenterServer> GetServerListing(string hostName)
        {
            // Uses this object's SystemSN, so it relies on the object having been loaded from the
            // service with that attribute.
            return GetServerListing(hostName, this.SystemSN, null, null, null);
        }

        /// <summary>
        /// Gets the Storage Center's Server host list
        /// </summary>
        /// <param name="hostName">The Replay Manager's Host Name or IP Address.</param>
        /// <param name="systemSN">The Storage Center's Serial Number</param>
        /// <returns>The Storage Center's Server host list</returns>
        public static List<RMStorageCenterServer> GetServerListing(string hostName, uint systemSN)
        {
            return GetServerListing(hostName, systemSN, null, null, null);
        }
        #endregion public static get functions

        #region public static Create functions
        /// <summary>
        /// Create a new Storage Center
        /// </summary>
        /// <param name="hostName">The Replay Manager's Host Name or IP Address.</param>
        /// <param name="scHost">The Storage Center's Host Name or IP address</param>
        /// <param name="scUser">The Storage Center User Name to access the Storage Center</param>
        /// <param name="scPassword">The Storage Center Passwordto access the Storage Center</param>
        /// <param name="scFriendlyName">The friendly name to call this monitoring collection</param>
        /// <param name="scServer">The existing server to associate this monitoring collection with</param>
        /// <returns>A new Storage Center</returns>
        public static RMStorageCenter Create(string hostName, string scHost, string scUser, string scPassword, string scFriendlyName, RMStorageCenterServer scServer = null)
        {
            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            Dictionary<string, string> attributes = new Dictionary<string, string>(5);
            attributes.Add(RMStorageCenter.ATTR_HostName, scHost);
            attributes.Add(RMStorageCenter.ATTR_UserName, scUser);
            attributes.Add(RMStorageCenter.ATTR_Password, scPassword);
            attributes.Add(RMStorageCenter.ATTR_FriendlyName, scFriendlyName);
            // A server is linked only when one is given, and it is sent by both name and index,
            // which together form its key.
            if (scServer != null)
            {
                attributes.Add(RMStorageCenter.ATTR_ServerName, scServer.Name);
                // An unset index reads as 0 and is still sent.
                attributes.Add(RMStorageCenter.ATTR_ServerIndex, scServer.Index.ToString());
            }
            CommandResult result = CommandResult.ExecuteCommandMethod(service, OBJECT_TYPE, "CREATE", attributes);

            // As in Get, the result is still parsed after an error, so a returned object does not
            // prove success.
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
            }

            foreach (XmlNodeList childNodes in result.GetChildNodes(OBJECT_TYPE))
            {
                return new RMStorageCenter(childNodes);
            }

            return null;
        }

        #endregion

        #region public delete function

        /// <summary>
        /// Deletes a Storage Center
        /// </summary>
        /// <param name="hostName">The Replay Manager's Host Name or IP Address.</param>
        /// <returns>Wehter the delete was successful</returns>
        public bool Delete(string hostName)
        {
            // DeleteObject starts the delete as an asynchronous process on the service.
            AsyncProcess scDeleteProcess = DeleteObject(hostName, null);
            if (scDeleteProcess == null)
            {
                // No process returned is still counted as success when errorMessage holds the
                // literal "No Error", which is treated as the no-error marker. Any other text
                // becomes a failure.
                if (errorMessage == "No Error")
                    return true;
                else
                {
                    errorMessage = "No process was returned";
                    return false;
                }
            }

            // Blocks until the async delete finishes, and only then fetches its result.
            AsyncProcess.WaitForCompletion(hostName, scDeleteProcess);

            CommandResult deleteResult = CommandResult.GetAsyncResult(AsyncProcess.GetResult(hostName, scDeleteProcess.AsyncID));

            if (deleteResult.IsErrored)
            {
                errorMessage = deleteResult.ErrorMessage;
                return false;
            }
            return true;
        }
        #endregion public delete function

        #region public Get and Set functions

        /// <summary>
        /// Property to hold the Storage Centeres serial number 
        /// </summary>
        public uint SystemSN
        {
            // Read only; the serial number comes from the service and is never set locally.
            get
            {
                return GetAttributeUInt(ATTR_SystemSN);
            }
        }

        #region HostName

        /// <summary>
        /// Property to hold the Storage Centeres client host name
        /// </summary>
        public string HostName
        {
            get
            {
                return GetAttributeString(ATTR_HostName);
            }
            set
            {
                SetAttributeString(ATTR_HostName, value);
            }
        }

        #endregion HostName

        #region UserName

        /// <summary>
        /// Property to hold the client's Storage Centeres user name
        /// </summary>
        public string UserName
        {
            get
            {
                return GetAttributeString(ATTR_UserName);
            }
            set
            {
                SetAttributeString(ATTR_UserName, value);
            }
        }

        #endregion UserName

        #region ServerName

        /// <summary>
        /// Property to hold the client's Storage Centeres server name
        /// </summary>
        public string ServerName
        {
            get
            {
                return GetAttributeString(ATTR_ServerName);
            }
            set
            {
                SetAttributeString(ATTR_ServerName, value);
            }
        }

        #endregion ServerName

        #region ServerIndex

        /// <summary>
        /// Property to the clients index into the Storage Center's global host list
        /// </summary>
        public uint ServerIndex
        {
            get
            {
                return GetAttributeUInt(ATTR_ServerIndex);
            }
            set
            {
                SetAttributeUInt(ATTR_ServerIndex, value);
            }
        }

        #endregion ServerIndex

        #region FriendlyName

        /// <summary>
        /// Property to hold the friendly name Replay Manager uses to identify the Storage Center
        /// </summary>
        public string FriendlyName
        {
            get
            {
                return GetAttributeString(ATTR_FriendlyName);
            }
            set
            {
                SetAttributeString(ATTR_FriendlyName, value);
            }
        }
        #endregion FriendlyName

        #region Password

        /// <summary>
        /// Property to set the Storage Center's login password credential
        /// </summary>
        public string Password
        {
            // Write only, so a password set here can never be read back through this object.
            set
            {
                SetAttributeString(ATTR_Password, value);
            }
        }

        #endregion Password

        #region LicenseType

        /// <summary>
        /// Property to hold the Storage Center's Replay Manager license type
        /// </summary>
        public LicenseTypeEnum LicenseType
        {
            get
            {
                // A missing attribute reads as 0, which is LEGACYUNLICENSED.
                int licenseType = GetAttributeInt(ATTR_LicenseType);

                // Any stored value outside the enum, such as 7, is reported as UNLICENSED instead
                // of an undefined enum value.
                return (Enum.GetValues(typeof(LicenseTypeEnum)).Cast<int>().Contains(licenseType)) ? (LicenseTypeEnum)licenseType : LicenseTypeEnum.UNLICENSED;
            }
            set
            {
                SetAttributeInt(ATTR_LicenseType, (int)value);
            }
        }

        #endregion LicenseType
        #endregion
    }
}
