using System.Xml;

namespace StorageCenterAPI.Server
{
    /// <summary>
    /// CommonServerObject -- Some shared data across some Server Objects
    /// </summary>
    public abstract class CommonServerObject : GalnorenObject
    {
        /// <summary>
        /// Attribute names shared by server records. They must match the names the array uses in
        /// its XML, because lookups and updates go by these strings.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_IPAddress = "IPAddress";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_Notes = "Notes";
        public static readonly string ATTRIBUTE_ParentFolder = "ParentFolder";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CommonServerObject"/> class.
        /// </summary>
        /// <param name="iNodeList">The i node list.</param>
        protected CommonServerObject(XmlNodeList iNodeList)
            : base(iNodeList)
        {
        }

        /// <summary>
        /// Gets or sets the admin status.
        /// </summary>
        /// <value>
        /// The admin status.
        /// </value>
        public AdminStatus AdminStatus
        {
            get
            {
                // The stored integer is cast straight to AdminStatus. A value with no matching
                // member still converts and is not rejected here.
                return (AdminStatus) GetAttributeInt(ATTRIBUTE_AdminStatus);
            }
            set
            {
                // Setters change only the local attribute value; no request to the array is made
                // here.
                SetAttributeInt(ATTRIBUTE_AdminStatus, (int) value);
            }
        }
        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public uint Index
        {
            get
            {
                // Read-only, because the index is the key that Get and DeleteObject use to find
                // the record.
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Name, value);
            }
        }
        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>
        /// The notes.
        /// </value>
        public string Notes
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Notes);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Notes, value);
            }
        }
        /// <summary>
        /// Gets or sets the parent folder.
        /// </summary>
        /// <value>
        /// The parent folder.
        /// </value>
        public uint ParentFolder
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ParentFolder);
            }
            // Folder index of the parent folder, as used in ServerFolderMapObject.FolderIndex.
            set
            {
                SetAttributeUInt(ATTRIBUTE_ParentFolder, value);
            }
        }
        /// <summary>
        /// The iscsi IP address
        /// </summary>
        /// <value>
        /// The IP address.
        /// </value>
        public string IPAddress
        {
            get
            { return GetAttributeString(ATTRIBUTE_IPAddress); }
            set
            { SetAttributeString(ATTRIBUTE_IPAddress, value); }
        }
    }
}
