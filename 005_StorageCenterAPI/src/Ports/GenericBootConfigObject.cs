/*
 * Provides the shared base for boot configuration records: public attribute key strings and
 * matching typed, read-only properties over the node list that the base class holds. The
 * constructor only forwards the XmlNodeList, and each property reads its attribute on demand
 * through the base accessors. Subclasses supply the object kind and the ways to fetch records.
 */
using System;
using System.Xml;
using StorageCenterAPI;

namespace StorageCenterAPI.Ports
{
  /// <summary>
  /// Abstract, so instances exist only as subclasses, which must chain to the protected constructor
  /// with their node list.
  /// </summary>
  public abstract class GenericBootConfigObject : GalnorenObject
  {
    #region " Class Specific Constants "
    /// <summary>
    /// Key strings as stored in the data; the properties below expand the abbreviations, but
    /// lookups use these spellings.
    /// </summary>
    public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
    public static readonly string ATTRIBUTE_EnLunsMBCmdTOutSec = "EnLunsMBCmdTOutSec";
    public static readonly string ATTRIBUTE_ExecThrottle = "ExecThrottle";
    public static readonly string ATTRIBUTE_FunctIndex = "FunctIndex";
    public static readonly string ATTRIBUTE_GetResCntIntervalSec = "GetResCntIntervalSec";
    public static readonly string ATTRIBUTE_GetResCntMBCmdTOutSec = "GetResCntMBCmdTOutSec";
    public static readonly string ATTRIBUTE_LoginRetryCount = "LoginRetryCount";
    public static readonly string ATTRIBUTE_LoginRetryDelay = "LoginRetryDelay";
    public static readonly string ATTRIBUTE_MailboxCmdTOutSec = "MailboxCmdTOutSec";
    public static readonly string ATTRIBUTE_MarkerCBCmdTOutSec = "MarkerCBCmdTOutSec";
    public static readonly string ATTRIBUTE_PortRole = "PortRole";
    public static readonly string ATTRIBUTE_PortStatChkIntervalSec = "PortStatChkIntervalSec";
    public static readonly string ATTRIBUTE_ReqQLen = "ReqQLen";
    public static readonly string ATTRIBUTE_RespQLen = "RespQLen";
    public static readonly string ATTRIBUTE_SlotIndex = "SlotIndex";
    public static readonly string ATTRIBUTE_SnsMBCmdTOutSec = "SnsMBCmdTOutSec";
    #endregion

    #region " Constructors "
    /// <summary>
    /// Does no parsing of its own; all attribute access goes through the base class using this node
    /// list.
    /// </summary>
    protected GenericBootConfigObject(XmlNodeList iNodeList) : base(iNodeList) { }
    #endregion

    #region " Attribute Accessors "
    /// <summary>
    /// None of these properties has a setter, so the configuration can be read through this class
    /// but not changed.
    /// </summary>
    public UInt32 ControllerIndex { get { return GetAttributeUInt(ATTRIBUTE_ControllerIndex); } }
    public UInt32 EnLunsMailboxCommandTimeoutSeconds { get { return GetAttributeUInt(ATTRIBUTE_EnLunsMBCmdTOutSec); } }
    public UInt32 ExecutionThrottle { get { return GetAttributeUInt(ATTRIBUTE_ExecThrottle); } }
    public UInt32 FunctionIndex { get { return GetAttributeUInt(ATTRIBUTE_FunctIndex); } }
    public UInt32 GetResCountIntervalSeconds { get { return GetAttributeUInt(ATTRIBUTE_GetResCntIntervalSec); } }
    public UInt32 GetResCountMailboxCommandTimoutSeconds { get { return GetAttributeUInt(ATTRIBUTE_GetResCntMBCmdTOutSec); } }
    public UInt32 LoginRetryCount { get { return GetAttributeUInt(ATTRIBUTE_LoginRetryCount); } }
    public UInt32 LoginRetryDelay { get { return GetAttributeUInt(ATTRIBUTE_LoginRetryDelay); } }
    public UInt32 MailboxCommandTimeoutSeconds { get { return GetAttributeUInt(ATTRIBUTE_MailboxCmdTOutSec); } }
    public UInt32 MarkerCBCommandTimeoutSeconds { get { return GetAttributeUInt(ATTRIBUTE_MarkerCBCmdTOutSec); } }
    /// <summary>
    /// Casts the unsigned value straight to the PortRole enum; C# does not check the cast, so an
    /// unlisted number comes through as an unnamed PortRole value rather than an error.
    /// </summary>
    public PortRole PortRole { get { return (PortRole)GetAttributeUInt(ATTRIBUTE_PortRole); } }
    public UInt32 PortStatCheckIntervalSeconds { get { return GetAttributeUInt(ATTRIBUTE_PortStatChkIntervalSec); } }
    public UInt32 RequestQueueLength { get { return GetAttributeUInt(ATTRIBUTE_ReqQLen); } }
    public UInt32 ResponseQueueLength { get { return GetAttributeUInt(ATTRIBUTE_RespQLen); } }
    /// <summary>
    /// This is the only property read as a signed int, so it can return negative values where the
    /// others cannot.
    /// </summary>
    public int SlotIndex { get { return GetAttributeInt(ATTRIBUTE_SlotIndex); } }
    public UInt32 SNSMailboxCommandTimeoutSeconds { get { return GetAttributeUInt(ATTRIBUTE_SnsMBCmdTOutSec); } }
    #endregion
  }
}
