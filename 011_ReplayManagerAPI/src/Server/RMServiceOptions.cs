using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Contains options that can be saved and retrieved from the Replay Manager Service.
    /// </summary>
    public class RMServiceOptions : ReplayManagerObject
    {
        /// <summary>
        /// Element name the service uses for this object in both requests and results.
        /// </summary>
        public const string OBJECT_TYPE = "OPTIONS";

        #region public static attribute names

        /// <summary>LowMapLUN attribute
        /// </summary>
        public const string ATTR_LowMapLUN = "LowMapLUN";

        /// <summary>HighMapLUN attribute
        /// </summary>
        public const string ATTR_HighMapLUN = "HighMapLUN";

        /// <summary>Storage Center Timeout attribute
        /// </summary>
        public const string ATTR_StorageCenterTimeout = "StorageCenterTimeout";

        /// <summary>Backup Set Copy Path attribute
        /// </summary>
        public const string ATTR_BackupSetCopyPath = "BackupSetCopyPath";

        #endregion public static attribute names

        #region constructors

        /// <summary>
        /// Constructor to build the service options object
        /// </summary>
        private RMServiceOptions(XmlNodeList xmlNodes) : base(xmlNodes) { }

        #endregion constructors

        #region override methods

        /// <summary>
        /// returns the real object value.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        #region getKeyAttributeList

        /// <summary>
        /// returns the key attributs for this class
        /// </summary>
        /// <returns>list of key attributes</returns>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(0);
        }

        #endregion

        #endregion override methods


        #region public static functions

        /// <summary>
        /// Gets a Replay Service Options Object 
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <returns>RMServiceOptions object</returns>
        public static RMServiceOptions Get(string hostName)
        {
            // Same pattern as the other Get methods: an error sets the static errorMessage and
            // returns null.
            CommandResult result = CommandResult.GetCommandResult(ReplayManagerService.GetService(hostName), OBJECT_TYPE, "GET");

            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return null;
            }

            // Only the first OPTIONS node is used.
            foreach (XmlNodeList childNodes in result.GetChildNodes(OBJECT_TYPE))
            {
                return new RMServiceOptions(childNodes);
            }

            // The call succeeded but returned no OPTIONS node, so null is returned with this
            // message.
            errorMessage = "Requested object type not found in command results.";
            return null;
        }

        #endregion public static functions

        #region public functions

        /// <summary>
        /// This function allows the user to clear the cache. This function could be 
        /// useful when changes are made by other users and the API user would like to refresh from storage.
        /// If changes have been made locally they will be overwritten.
        /// Also, when Update is called on the object all local values also get overwritten.
        /// Once called any calls to Get functions will come from remote storage.
        /// </summary>
        public void ClearCache()
        {
            // Either way the attribute cache ends up empty. Getters that run after this see
            // missing values, such as 0 from GetAttributeInt, until the object is fetched again.
            if (this.attributes == null)
            {
                this.attributes = new Dictionary<string, AttributeValue>();
            }
            else
            {
                this.attributes.Clear();
            }
        }

        #endregion public functions 


        #region public lun mapping

        #region low lun mapping

        /// <summary>
        /// Property to hold the lowest Mapped LUN.
        /// </summary>
        public int LowMapLun
        {
            get
            {
                return GetAttributeInt(ATTR_LowMapLUN);
            }
            set
            {
                SetAttributeInt(ATTR_LowMapLUN, value);
            }
        }

        #endregion low lun mapping

        #region high lun mapping

        /// <summary>
        /// Property to hold the highest Mapped LUN'
        /// </summary>
        public int HighMapLun
        {
            get
            {
                return GetAttributeInt(ATTR_HighMapLUN);
            }
            set
            {
                SetAttributeInt(ATTR_HighMapLUN, value);
            }
        }

        #endregion high lun mapping

        #endregion public lun mapping

        #region public StorageCenterTimeout
        /// <summary>
        /// The number of milliseconds Replay Manager waits for communication from the Storage Center.
        /// </summary>
        public int StorageCenterTimeout
        {
            get
            {
                // A stored 0 or a missing attribute falls back to 300000 ms, which is five
                // minutes. A timeout of 0 therefore can never be read back, even after setting it.
                if (GetAttributeInt(ATTR_StorageCenterTimeout) == 0)
                    return 300000;
                else
                    return GetAttributeInt(ATTR_StorageCenterTimeout);
            }

            set
            {
                // The raw value is stored as given; 0 only becomes the default again when read.
                SetAttributeInt(ATTR_StorageCenterTimeout, value);
            }
        }
        #endregion


        #region Backup Set Copy
        /// <summary>
        /// The path backup sets are copied to.
        /// </summary>
        public string BackupSetCopyPath
        {
            get
            {
                return GetAttributeString(ATTR_BackupSetCopyPath);
            }

            set
            {
                SetAttributeString(ATTR_BackupSetCopyPath, value);
            }
        }
        #endregion

    }
}
