/*
 * Exposes Fibre Channel boot configuration settings as read-only typed properties over attribute
 * data that a subclass hands to the base class as an XmlNodeList. Each property passes one of the
 * string keys declared at the end of the class to a base-class reader for bool, int or unsigned
 * int values, and some of them cast the number to an enum. Nothing is cached here, so every
 * property get goes back through the base reader. No property has a setter, so this class offers
 * no way to change a setting.
 */
using System;
using System.Xml;

namespace StorageCenterAPI.Ports
{
	/// <summary>
	/// Abstract, so a concrete subclass must exist to supply the nodes; the class adds no instance
	/// state of its own, only the static key names.
	/// </summary>
	public abstract class FCBootConfigObject : GenericBootConfigObject
    {
        #region Boot Config Attributes

        public bool Ack0On
        {
            get { return GetAttributeBool(ATTRIBUTE_Ack0On); }
        }
        public bool AdiscOn
        {
            get { return GetAttributeBool(ATTRIBUTE_AdiscOn); }
        }

        public bool AllowGANXTResidual
        {
            get { return GetAttributeBool(ATTRIBUTE_AllowGANXTResidual); }
        }

        public bool Class2On
        {
            get { return GetAttributeBool(ATTRIBUTE_Class2On); }
        }

        public bool CommandQueuingTarget
		{
			get { return GetAttributeBool(ATTRIBUTE_CmdQingTarget); }
		}

		/// <summary>
		/// The stored integer is cast straight to the enum with no range check, so a value the enum
		/// does not define comes back as that raw number instead of failing; FibreChannelRate below
		/// behaves the same way.
		/// </summary>
		public QLA23xxBootConfigConnectionType ConnectionType
		{
			get { return (QLA23xxBootConfigConnectionType)GetAttributeInt(ATTRIBUTE_ConnType); }
		}

		public bool EnableDebugDumpOnError
		{
			get { return GetAttributeBool(ATTRIBUTE_EnableDbgDmponErr); }
		}

		public bool EnableQueueFullEvent
		{
			get { return GetAttributeBool(ATTRIBUTE_EnableQFullEvent); }
		}

		public FibreChannelRate FibreChannelRate
		{
			get { return (FibreChannelRate)GetAttributeInt(ATTRIBUTE_FCRate); }
		}

		public bool FairArbitration
		{
			get { return GetAttributeBool(ATTRIBUTE_FairArb); }
		}

		public bool FibreChannelConfirmOn
		{
			get { return GetAttributeBool(ATTRIBUTE_FcChanConfirmOn); }
		}

		public bool FibreChannelTapeOn
		{
			get { return GetAttributeBool(ATTRIBUTE_FcTapeOn); }
		}

		public bool FullDuplex
		{
			get { return GetAttributeBool(ATTRIBUTE_FullDuplex); }
		}

		public bool FullLipOnLi
		{
			get { return GetAttributeBool(ATTRIBUTE_FullLipOnLi); }
		}

		public bool GetResCountOn
		{
			get { return GetAttributeBool(ATTRIBUTE_GetResCntOn); }
		}
		public bool InitialLipOff
		{
			get { return GetAttributeBool(ATTRIBUTE_InitialLipOff); }
		}

		/// <summary>
		/// Read through the signed int reader, unlike the other numeric timeouts here;
		/// TargetTimoutSeconds, for example, is read as UInt32.
		/// </summary>
		public int InitiatorTimeoutSeconds
		{
			get { return GetAttributeInt(ATTRIBUTE_IntrTOutSec); }
		}

		public bool LinkFailLogoutOff
		{
			get { return GetAttributeBool(ATTRIBUTE_LinkFailLogoutOff); }
		}

		public UInt32 LoginFailureThreshold
		{
			get { return GetAttributeUInt(ATTRIBUTE_LoginFailureThesh); }
		}

		public UInt32 LoginTimeout
		{
			get { return GetAttributeUInt(ATTRIBUTE_LoginTimeOut); }
		}

		public bool LoginUnknownPort
		{
			get { return GetAttributeBool(ATTRIBUTE_LoginUnknownPort); }
		}
        
		/// <summary>
		/// The property name and the key differ: this reads the LpIdSrchDwn2 attribute. Renaming
		/// the property leaves the key unchanged, while changing the key string changes which
		/// attribute is read.
		/// </summary>
		public bool LoopIdSearchDown
		{
            get { return GetAttributeBool(ATTRIBUTE_LpIdSrchDwn2); }
		}

		public UInt32 MaxFrameLength
		{
			get { return GetAttributeUInt(ATTRIBUTE_MaxFrameLength); }
		}

		public UInt32 PortStatAlertThreshold
		{
			get { return GetAttributeUInt(ATTRIBUTE_PortStatAlertThresh); }
		}

		/// <summary>
		/// Despite the On suffix, this is read as an unsigned number, not a bool, so callers get
		/// the raw stored value.
		/// </summary>
		public UInt32 PortStatCheckOn
		{
			get { return GetAttributeUInt(ATTRIBUTE_PortStatChkOn); }
		}

		public UInt32 QueueFullCountAlertThreshold
		{
			get { return GetAttributeUInt(ATTRIBUTE_QFullCountAlertThresh); }
		}

		public UInt32 QueueFullReportsAlertThreshold
		{
			get { return GetAttributeUInt(ATTRIBUTE_QFullReportsAlertThresh); }
		}

		public UInt32 QueueFullWindowSizeMSeconds
		{
		    get { return GetAttributeUInt(ATTRIBUTE_QFullWindowSizeMSecs); }
		}

		public bool ReadXferReadyOn
		{
		    get { return GetAttributeBool(ATTRIBUTE_ReadXferRdyOn); }
		}

        public bool SoftIDOnlyOn
        {
            get { return GetAttributeBool(ATTRIBUTE_SoftIdOnlyOn); }
        }

		public bool Term50Ohm
		{
			get { return GetAttributeBool(ATTRIBUTE_Term50Ohm); }
		}

		public UInt32 TargetTimoutSeconds
		{
			get { return GetAttributeUInt(ATTRIBUTE_TrgtTOutSec); }
		}

		public UInt32 ZioIntDelayTimer
		{
			get { return GetAttributeUInt(ATTRIBUTE_ZioIntDelayTimer); }
		}

		public UInt32 ZioMode
		{
			get { return GetAttributeUInt(ATTRIBUTE_ZioMode); }
		}

		/// <summary>
		/// Protected, so only subclasses construct it; the node list goes unchanged to the base
		/// class, which holds the attribute data that every getter reads.
		/// </summary>
		protected FCBootConfigObject(XmlNodeList iNodes)
			: base(iNodes)
		{

		}

        /// <summary>
        /// Attribute keys passed to the base readers. Each string must match the attribute name in
        /// the XML exactly, because the getters look values up by it. Several keys are abbreviated
        /// differently from their property names, such as IntrTOutSec for InitiatorTimeoutSeconds.
        /// </summary>
        public static readonly string ATTRIBUTE_Ack0On = "Ack0On";
        public static readonly string ATTRIBUTE_AdiscOn = "AdiscOn";
        public static readonly string ATTRIBUTE_AllowGANXTResidual = "AllowGANXTResidual";
        public static readonly string ATTRIBUTE_Class2On = "Class2On";
		public static readonly string ATTRIBUTE_CmdQingTarget = "CmdQingTarget";
		public static readonly string ATTRIBUTE_ConnType = "ConnType";
		public static readonly string ATTRIBUTE_EnableDbgDmponErr = "EnableDbgDmponErr";
		public static readonly string ATTRIBUTE_EnableQFullEvent = "EnableQFullEvent";
		public static readonly string ATTRIBUTE_FCRate = "FCRate";
		public static readonly string ATTRIBUTE_FairArb = "FairArb";
		public static readonly string ATTRIBUTE_FcChanConfirmOn = "FcChanConfirmOn";
		public static readonly string ATTRIBUTE_FcTapeOn = "FcTapeOn";
		public static readonly string ATTRIBUTE_FullDuplex = "FullDuplex";
		public static readonly string ATTRIBUTE_FullLipOnLi = "FullLipOnLi";
		public static readonly string ATTRIBUTE_GetResCntOn = "GetResCntOn";
		public static readonly string ATTRIBUTE_InitialLipOff = "InitialLipOff";
		public static readonly string ATTRIBUTE_IntrTOutSec = "IntrTOutSec";
		public static readonly string ATTRIBUTE_LinkFailLogoutOff = "LinkFailLogoutOff";
		public static readonly string ATTRIBUTE_LoginFailureThesh = "LoginFailureThesh";
		public static readonly string ATTRIBUTE_LoginTimeOut = "LoginTimeOut";
		public static readonly string ATTRIBUTE_LoginUnknownPort = "LoginUnknownPort";
		public static readonly string ATTRIBUTE_LpIdSrchDwn2 = "LpIdSrchDwn2";
		public static readonly string ATTRIBUTE_MaxFrameLength = "MaxFrameLength";
		public static readonly string ATTRIBUTE_PortStatAlertThresh = "PortStatAlertThresh";
		public static readonly string ATTRIBUTE_PortStatChkOn = "PortStatChkOn";
		public static readonly string ATTRIBUTE_QFullCountAlertThresh = "QFullCountAlertThresh";
		public static readonly string ATTRIBUTE_QFullReportsAlertThresh = "QFullReportsAlertThresh";
		public static readonly string ATTRIBUTE_QFullWindowSizeMSecs = "QFullWindowSizeMSecs";
		public static readonly string ATTRIBUTE_ReadXferRdyOn = "ReadXferRdyOn";
        public static readonly string ATTRIBUTE_SoftIdOnlyOn = "SoftIdOnlyOn";
		public static readonly string ATTRIBUTE_Term50Ohm = "Term50Ohm";
		public static readonly string ATTRIBUTE_TrgtTOutSec = "TrgtTOutSec";
		public static readonly string ATTRIBUTE_ZioIntDelayTimer = "ZioIntDelayTimer";
		public static readonly string ATTRIBUTE_ZioMode = "ZioMode";

		#endregion
	}
}
