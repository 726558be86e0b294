using System;
using System.Collections.Generic;
using System.Xml;
using ReplayManagerAPI.Extension;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Holds the details for a hostname in the server listing of a Storge Center
    /// </summary>
    public class RMStorageCenterServer : ReplayManagerObject
    {
        /// <summary>
        /// Object Type Definition
        /// </summary>
        public const string OBJECT_TYPE = "SERVER";

        /// <summary>
        /// Server's Name attribute
        /// </summary>
        public const string ATTR_Name = "Name";
        /// <summary>
        /// Folder attribute
        /// </summary>
        public const string ATTR_Folder = "Folder";
        /// <summary>
        /// Index into the Storage Center hostname list attribute
        /// </summary>
        public const string ATTR_Index = "Index";
        /// <summary>
        /// The hostname's IP Address attribute as recorded in the Storage Center
        /// </summary>
        public const string ATTR_IpAddress = "IpAddress";
        /// <summary>
        /// The hostname's Operating System attribute as recorded in the Storage Center
        /// </summary>
        public const string ATTR_Os = "Os";
        /// <summary>
        /// The hostname's HBAs attribute as recorded in the Storage Center
        /// </summary>
        public const string ATTR_HbaDefinition = "HbaDefinition";

        /// <summary>
        /// Used when a result is parsed, so the node list comes from the service's SERVER element.
        /// </summary>
        internal RMStorageCenterServer(XmlNodeList nodeList)
            : base(nodeList)
        { }

        /// <summary>
        /// Build a partial server object that can be used to get full details from the Replay Server.
        /// </summary>
        /// <param name="name">The server's name as registered in the storage centers host list</param>
        /// <param name="index">The server's index into the storage centers host list</param>
        public RMStorageCenterServer(string name, uint index)
            : base(null)
        {
            // An empty name or index 0 is left unset, so a partial object can be keyed by either
            // one alone.
            if (!String.IsNullOrEmpty(name))
                Name = name;
            if (index > 0)
                Index = index;
        }

        #region getKeyAttributeList

        /// <summary>
        /// returns the key attributes for this class
        /// </summary>
        /// <returns>list of key attributes</returns>
        protected override List<string> GetKeyAttributes()
        {
            // Index and Name together form the key used to identify a host entry in the Storage
            // Center host list.
            return new List<string>() { ATTR_Index, ATTR_Name };
        }

        #endregion
        /// <summary>
        ///    returns the real object value.
        /// </summary>
        protected override string GetObjectType()
        {
            return RMStorageCenterServer.OBJECT_TYPE;
        }
        /// <summary>
        /// The hostname's Name as registered in the storage centers host list
        /// </summary>
        public string Name
        {
            get
            {
                return GetAttributeString(ATTR_Name);
            }
            set
            {
                SetAttributeString(ATTR_Name, value);
            }
        }
        /// <summary>
        /// The hostname's Folder name this server is registered to in the storage centers host list
        /// </summary>
        public string Folder
        {
            get
            {
                return GetAttributeString(ATTR_Folder);
            }
        }
        /// <summary>
        /// The hostname's index into the host list in the storage center
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTR_Index);
            }
            set
            {
                SetAttributeUInt(ATTR_Index, value);
            }
        }
        /// <summary>
        /// Read only - The hostname's HBAs as registered in the storage centers host list
        /// </summary>
        public string HbaDefinition
        {
            get
            {
                return GetAttributeString(ATTR_HbaDefinition);
            }
        }
        /// <summary>
        /// Read only - The hostname's Operating System as registered in the storage centers host list
        /// </summary>
        public string Os
        {
            get
            {
                return GetAttributeString(ATTR_Os);
            }
        }
        /// <summary>
        /// Read only - The hostname's registered IP Address as registered in the storage centers host list
        /// </summary>
        public string IpAddress
        {
            get
            {
                return GetAttributeString(ATTR_IpAddress);
            }
        }
    }
}
