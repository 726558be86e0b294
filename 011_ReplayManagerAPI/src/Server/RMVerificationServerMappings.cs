using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Holds the verification server assigned to a Storage Center
    /// </summary>
    public class RMVerificationServerMappings : ReplayManagerObject
    {
        /// <summary>
        /// Object Type Definition
        /// </summary>
        public const string OBJECT_TYPE = "VERIFICATIONSERVERMAPPINGS";

        #region public static attribute names

        /// <summary>SystemSN attribute
        /// </summary>
        public const string ATTR_SystemSN = "SystemSN";

        /// <summary>Host attribute
        /// </summary>
        public const string ATTR_Host = "Host";

        /// <summary>FriendlyName attribute
        /// </summary>
        public const string ATTR_FriendlyName = "FriendlyName";

        /// <summary>VerifyServerIndex attribute
        /// </summary>
        public const string ATTR_VerifyServerIndex = "VerifyServerIndex";

        /// <summary>VerifyServerName attribute
        /// </summary>
        public const string ATTR_VerifyServerName = "VerifyServerName";

        #endregion public static attribute names

        #region Constructors

        /// <summary>
        /// Constructor object
        /// </summary>
        internal RMVerificationServerMappings(XmlNodeList nodeList)
            : base(nodeList)
        { }

        #endregion

        #region override methods

        /// <summary>
        /// returns the real object value.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// returns the key attributes for this class
        /// </summary>
        /// <returns>list of key attributes</returns>
        protected override List<string> GetKeyAttributes()
        {
            // No key attributes; mappings are matched by SystemSN in
            // RMVerificationSettings.SetVerificationServer instead.
            return new List<string>(0);
        }

        #endregion override methods

        #region public Get and set functions

        #region systemsn

        /// <summary>
        /// Property returns the systemSN of the storage center
        /// </summary>
        public uint SystemSN
        {
            get { return GetAttributeUInt(ATTR_SystemSN); }
            // Internal setters limit these fields to values from the service; only the verify
            // server fields can be changed by callers.
            internal set { SetAttributeUInt(ATTR_SystemSN, value); }
        }

        #endregion systemsn

        #region hostname

        /// <summary>
        /// Property returns the host of a storage center
        /// </summary>
        public string Host
        {
            get { return GetAttributeString(ATTR_Host); }
            internal set { SetAttributeString(ATTR_Host, value); }
        }

        #endregion hostname

        #region FriendlyName

        /// <summary>
        /// Property returns the friendlyname of the storage center
        /// </summary>
        public string FriendlyName
        {
            get { return GetAttributeString(ATTR_FriendlyName); }
            internal set { SetAttributeString(ATTR_FriendlyName, value); }
        }

        #endregion friendlyname

        #region VerifyServerIndex

        /// <summary>
        /// Property returns the list index value of the verification server
        /// </summary>
        public uint VerifyServerIndex
        {
            get { return GetAttributeUInt(ATTR_VerifyServerIndex); }
            set { SetAttributeUInt(ATTR_VerifyServerIndex, value); }
        }

        #endregion VerifyServerIndex

        #region VerifyServerName

        /// <summary>
        /// Property returns the name of the verification server
        /// </summary>
        public string VerifyServerName
        {
            get { return GetAttributeString(ATTR_VerifyServerName); }
            set { SetAttributeString(ATTR_VerifyServerName, value); }
        }

        #endregion VerifyServerName

        #region IsSet

        /// <summary>
        /// Property used to check whether a verification server has been assigend to this storage center
        /// If SystemSN is set and this mapping's VerifyServerName or VerifyServerIndex is set then IsSet will return true
        /// SystemSN attribute is set by the service if not set by the API user so check VerifyServerName and VerifyServerIndex here
        /// </summary>
        public bool IsSet
        {
            get
            {
                // Serial number 0 always means not set. Otherwise a name or a non-zero index is
                // enough, so index 0 with no name also counts as unassigned.
                if (SystemSN == 0 || (string.IsNullOrEmpty(VerifyServerName) && VerifyServerIndex == 0))
                {
                    return false;
                }
                return true;
            }
        }
        #endregion IsSet

        #endregion public Get and set functions
    }
}
