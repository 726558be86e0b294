using System.Xml;
namespace StorageCenterAPI.Server
{
    /// <summary>
    /// CommonServerWWNObject -- Some shared data across some Server Objects
    /// </summary>
    public abstract class CommonServerWWNObject : GalnorenObject
    {        
        /// <summary>
        /// Attribute names shared by port records. The Index value is the key that subclasses look
        /// records up by.
        /// </summary>
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_PortType = "PortType";
        public static readonly string ATTRIBUTE_PortWWN = "PortWWN";
        public static readonly string ATTRIBUTE_ServerID = "ServerID";

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonServerWWNObject"/> class.
        /// </summary>
        /// <param name="iNodeList">The i node list.</param>
        protected CommonServerWWNObject(XmlNodeList iNodeList)
            : base(iNodeList)
        {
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
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
        /// <summary>
        /// Gets or sets the type of the port.
        /// </summary>
        /// <value>
        /// The type of the port.
        /// </value>
        public ProtocolTransportType PortType
        {
            get
            {
                // Read as unsigned, then cast through int to the enum. An unknown value is not
                // rejected.
                return (ProtocolTransportType)((int)GetAttributeUInt(ATTRIBUTE_PortType));
            }
            set
            {
                // Written as an unsigned integer, while Create in the subclass sends the int form
                // as text. Both give the same digits for non-negative enum values.
                SetAttributeUInt(ATTRIBUTE_PortType, (uint)value);
            }
        }
        /// <summary>
        /// Gets or sets the port WWN.
        /// </summary>
        /// <value>
        /// The port WWN.
        /// </value>
        public string PortWWN
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PortWWN);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_PortWWN, value);
            }
        }
        /// <summary>
        /// Gets or sets the server ID.
        /// </summary>
        /// <value>
        /// The server ID.
        /// </value>
        public uint ServerID
        {
            get
            {
                // Index of the server record this port belongs to.
                return GetAttributeUInt(ATTRIBUTE_ServerID);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ServerID, value);
            }
        }
    }
}
