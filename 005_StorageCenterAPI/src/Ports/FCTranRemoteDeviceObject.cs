/*
 * Gives typed, read-only access to a Fibre Channel transport remote-port record, mostly link error
 * counters, plus a settable PollingEnabled flag. The record is identified by a controller index
 * and a device index. Get fetches one record by building a filter from those two indexes. GetBulk
 * fetches many and wraps each returned XmlNodeList in a new instance. In both cases the same type,
 * subtype and XML key constants are handed to the base helpers. After that, every property reads
 * or writes a named attribute on the held nodes through the base typed accessors.
 */
using System;
using System.Collections.Generic;
using StorageCenterAPI;
using System.Xml;

namespace StorageCenterAPI.Ports
{
  public class FCTranRemoteDeviceObject : GenericRemoteDeviceObject
  {
    #region " Class Specific Constants "
    /// <summary>
    /// These three constants are passed together to GetInternal and GetBulkInternal, and the first
    /// two are also returned by the overrides below, so single fetches, bulk fetches and
    /// instance-level queries all name the same object kind; change them together.
    /// </summary>
    protected static readonly string OBJECT_TYPE = "RPORT";
    protected static readonly string OBJECT_SUBTYPE = "fcTrans";
    protected static readonly string OBJECT_XML_KEY = "FCPTransRemote";

    /// <summary>
    /// Attribute key strings exactly as they appear in the returned data; the accessors below use
    /// expanded property names, but the lookups always use these stored spellings.
    /// </summary>
    public static readonly string ATTRIBUTE_DLIPGenCount = "DLIPGenCount";
    public static readonly string ATTRIBUTE_DLinkErrorResetCount = "DLinkErrorResetCount";
    public static readonly string ATTRIBUTE_DLinkFailureCount = "DLinkFailureCount";
    public static readonly string ATTRIBUTE_DLinkFailureCumIncrCount = "DLinkFailureCumIncrCount";
    public static readonly string ATTRIBUTE_DLinkInvCrcCount = "DLinkInvCrcCount";
    public static readonly string ATTRIBUTE_DLinkInvCrcCumIncrCount = "DLinkInvCrcCumIncrCount";
    public static readonly string ATTRIBUTE_DLinkInvTxWordCount = "DLinkInvTxWordCount";
    public static readonly string ATTRIBUTE_DLinkInvTxWordCumIncrCount = "DLinkInvTxWordCumIncrCount";
    public static readonly string ATTRIBUTE_DLinkLossSignalCount = "DLinkLossSignalCount";
    public static readonly string ATTRIBUTE_DLinkLossSignalCumIncrCount = "DLinkLossSignalCumIncrCount";
    public static readonly string ATTRIBUTE_DLinkLossSyncCount = "DLinkLossSyncCount";
    public static readonly string ATTRIBUTE_DLinkLossSyncCumIncrCount = "DLinkLossSyncCumIncrCount";
    public static readonly string ATTRIBUTE_DLinkPrimSeqProtErrCount = "DLinkPrimSeqProtErrCount";
    public static readonly string ATTRIBUTE_DLinkPrimSeqProtErrCumIncrCount = "DLinkPrimSeqProtErrCumIncrCount";
    public static readonly string ATTRIBUTE_LIPGenCount = "LIPGenCount";
    public static readonly string ATTRIBUTE_LinkErrorResetCount = "LinkErrorResetCount";
    public static readonly string ATTRIBUTE_LinkFailureCumIncrCount = "LinkFailureCumIncrCount";
    public static readonly string ATTRIBUTE_LinkFailureIncrCount = "LinkFailureIncrCount";
    public static readonly string ATTRIBUTE_LinkInvCrcCumIncrCount = "LinkInvCrcCumIncrCount";
    public static readonly string ATTRIBUTE_LinkInvCrcIncrCount = "LinkInvCrcIncrCount";
    public static readonly string ATTRIBUTE_LinkInvTxWordCumIncrCount = "LinkInvTxWordCumIncrCount";
    public static readonly string ATTRIBUTE_LinkInvTxWordIncrCount = "LinkInvTxWordIncrCount";
    public static readonly string ATTRIBUTE_LinkLossSignalCumIncrCount = "LinkLossSignalCumIncrCount";
    public static readonly string ATTRIBUTE_LinkLossSignalIncrCount = "LinkLossSignalIncrCount";
    public static readonly string ATTRIBUTE_LinkLossSyncCumIncrCount = "LinkLossSyncCumIncrCount";
    public static readonly string ATTRIBUTE_LinkLossSyncIncrCount = "LinkLossSyncIncrCount";
    public static readonly string ATTRIBUTE_LinkPrimSeqProtErrCumIncrCount = "LinkPrimSeqProtErrCumIncrCount";
    public static readonly string ATTRIBUTE_LinkPrimSeqProtErrIncrCount = "LinkPrimSeqProtErrIncrCount";
    public static readonly string ATTRIBUTE_PollingEnabled = "PollingEnabled";
    public static readonly string ATTRIBUTE_PortType = "PortType";
    public static readonly string ATTRIBUTE_SCSIFCP = "SCSIFCP";
    public static readonly string ATTRIBUTE_SymbolicNodeName = "SymbolicNodeName";
    public static readonly string ATTRIBUTE_SymbolicPortName = "SymbolicPortName";

    /// <summary>
    /// Returns the same constant that Get and GetBulk pass as the type argument, keeping
    /// instance-level and static lookups consistent.
    /// </summary>
    protected override string GetObjectType()
    {
      return OBJECT_TYPE;
    }

    /// <summary>
    /// Paired with GetObjectType; returns the subtype that the static fetches also pass.
    /// </summary>
    protected override string GetObjectSubtype()
    {
      return OBJECT_SUBTYPE;
    }

    /// <summary>
    /// The two inherited attributes listed here are the same two that Get puts into its filter, so
    /// both must change together if the identity of a record changes.
    /// </summary>
    protected override List<string> GetKeyAttributes()
    {
      // The capacity of 2 matches the two keys added; a new list is built on each call, so callers
      // can modify it without affecting later calls.
      List<string> iKeyAttr = new List<string>(2);
      iKeyAttr.Add(ATTRIBUTE_ContI);
      iKeyAttr.Add(ATTRIBUTE_DevI);
      return iKeyAttr;
    }

    /// <summary>
    /// Private, so code outside the class cannot construct instances directly; it obtains them
    /// through Get or GetBulk, which supply the node list.
    /// </summary>
    private FCTranRemoteDeviceObject(XmlNodeList iNodes) : base(iNodes) { }
    #endregion

    #region " Static Object Access Methods "
    /// <summary>
    /// Looks up one record by its two key indexes, and the optional attribute names are forwarded
    /// unchanged to GetInternal.
    /// </summary>
    public static FCTranRemoteDeviceObject Get(StorageCenter iSystemCom, UInt32 iControllerIndex, UInt32 iDeviceIndex, params string[] attributes)
    {
      // The indexes are converted to decimal strings for the filter; for example, controller 1 and
      // device 7 give the entries "1" and "7".
      Dictionary<string, string> iKeyFilter = new Dictionary<string, string>(2);
      iKeyFilter.Add(ATTRIBUTE_ContI, Convert.ToString(iControllerIndex));
      iKeyFilter.Add(ATTRIBUTE_DevI, Convert.ToString(iDeviceIndex));

      // The returned value, including what happens when nothing matches, comes entirely from
      // GetInternal.
      return GetInternal<FCTranRemoteDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, iKeyFilter, attributes);
    }
    #endregion

    #region " Static Bulk Get Methods "
    /// <summary>
    /// This is the full overload, and the others call it. Each XmlNodeList yielded by
    /// GetBulkInternal becomes one instance, in the order yielded, and an empty result gives an
    /// empty list rather than null.
    /// </summary>
    public static List<FCTranRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
    {
      List<FCTranRemoteDeviceObject> iRetList = new List<FCTranRemoteDeviceObject>();
      foreach (XmlNodeList iNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
        iRetList.Add(new FCTranRemoteDeviceObject(iNodes));

      return iRetList;
    }
    /// <summary>
    /// Passes null for both attributes and filter, leaving their interpretation to GetBulkInternal.
    /// </summary>
    public static List<FCTranRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, Boolean iDoAsync)
    {
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }
    /// <summary>
    /// Filtered fetch that always runs with iDoAsync false.
    /// </summary>
    public static List<FCTranRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
    {
      return GetBulk(iSystemCom, null, iFilter, false);
    }
    /// <summary>
    /// Fetches the named attributes only, with no filter and iDoAsync false.
    /// </summary>
    public static List<FCTranRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }
    /// <summary>
    /// Defaults every option: no attribute list, no filter, not asynchronous.
    /// </summary>
    public static List<FCTranRemoteDeviceObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }
    #endregion

    #region " Attribute Accessors "
    /// <summary>
    /// Each counter property re-reads its attribute through GetAttributeUInt on every access;
    /// nothing is cached in this class.
    /// </summary>
    public UInt32 DLIPGenCount { get { return GetAttributeUInt(ATTRIBUTE_DLIPGenCount); } }
    public UInt32 DLinkErrorResetCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkErrorResetCount); } }
    public UInt32 DLinkFailureCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkFailureCount); } }
    public UInt32 DLinkFailureCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkFailureCumIncrCount); } }
    public UInt32 DLinkInvalidCRCCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkInvCrcCount); } }
    public UInt32 DLinkInvalidCRCCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkInvCrcCumIncrCount); } }
    public UInt32 DLinkInvalidTransmitWordCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkInvTxWordCount); } }
    public UInt32 DLinkInvalidTransmitWordCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkInvTxWordCumIncrCount); } }
    public UInt32 DLinkLossSignalCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkLossSignalCount); } }
    public UInt32 DLinkLossSignalCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkLossSignalCumIncrCount); } }
    public UInt32 DLinkLossSyncCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkLossSyncCount); } }
    public UInt32 DLinkLossSyncCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkLossSyncCumIncrCount); } }
    public UInt32 DLinkPrimativeSequenceProtocolErrorCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkPrimSeqProtErrCount); } }
    public UInt32 DLinkPrimativeSequenceProtocolErrorCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_DLinkPrimSeqProtErrCumIncrCount); } }
    public UInt32 LIPGenCount { get { return GetAttributeUInt(ATTRIBUTE_LIPGenCount); } }
    public UInt32 LinkErrorResetCount { get { return GetAttributeUInt(ATTRIBUTE_LinkErrorResetCount); } }
    public UInt32 LinkFailureCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkFailureCumIncrCount); } }
    public UInt32 LinkFailureIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkFailureIncrCount); } }
    public UInt32 LinkInvalidCRCCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkInvCrcCumIncrCount); } }
    public UInt32 LinkInvalidCRCIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkInvCrcIncrCount); } }
    public UInt32 LinkInvalidTransmitWordCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkInvTxWordCumIncrCount); } }
    public UInt32 LinkInvalidTransmitWordIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkInvTxWordIncrCount); } }
    public UInt32 LinkLossSignalCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkLossSignalCumIncrCount); } }
    public UInt32 LinkLossSignalIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkLossSignalIncrCount); } }
    public UInt32 LinkLossSyncCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkLossSyncCumIncrCount); } }
    public UInt32 LinkLossSyncIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkLossSyncIncrCount); } }
    public UInt32 LinkPrimativeSequenceProtocolErrorCumulativeIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkPrimSeqProtErrCumIncrCount); } }
    public UInt32 LinkPrimativeSequenceProtocolErrorIncrementCount { get { return GetAttributeUInt(ATTRIBUTE_LinkPrimSeqProtErrIncrCount); } }
    /// <summary>
    /// The getter and setter both use 1 and 0 as the stored pair, so a value written here reads
    /// back the same; keep the two in step if the encoding changes. The getter also passes false as
    /// an extra argument.
    /// </summary>
    public bool PollingEnabled { get { return GetAttributeBool(ATTRIBUTE_PollingEnabled, 1, 0, false); } set { SetAttributeBool(ATTRIBUTE_PollingEnabled, value, 1, 0); } }
    public UInt32 PortType { get { return GetAttributeUInt(ATTRIBUTE_PortType); } }
    public UInt32 SCSIFCP { get { return GetAttributeUInt(ATTRIBUTE_SCSIFCP); } }
    /// <summary>
    /// Overrides the base member so that, for this port kind, the name is read from the
    /// SymbolicNodeName attribute as a string.
    /// </summary>
    public override string SymbolicNodeName { get { return GetAttributeString(ATTRIBUTE_SymbolicNodeName); } }
    public override string SymbolicPortName { get { return GetAttributeString(ATTRIBUTE_SymbolicPortName); } }
    #endregion
  }
}
