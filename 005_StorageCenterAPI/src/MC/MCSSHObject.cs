/*
 * Wraps one SSH record of the storage center, keyed by controller number, as a GalnorenObject
 * built from XML node lists. Get and every GetBulk overload funnel into the four-argument GetBulk,
 * which asks GalnorenObject.GetBulkInternal for node lists of type MCSSH under the XML key MCSsh
 * and wraps each one in a new instance. Reset, Start, Stop, StartTerminal and StopTerminal each
 * hand one method name to RunMethod and return its bool. Properties read and write attributes by
 * their ATTRIBUTE_ names, converting to uint, int, bool, string or enum types.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCSSHObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCSSH";
        /// <summary>
        /// The subtype is null here, so the XML key below is its own literal rather than a copy of
        /// the subtype; this null reaches both GetObjectSubtype and GetBulkInternal.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;
        protected static readonly string OBJECT_XML_KEY = "MCSsh";

        // Method parameters
        // *** none are returned as simple id

        // Attributes
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        /// <summary>
        /// These names also serve as filter keys: Get builds its filter from ATTRIBUTE_Controller,
        /// and callers can pass any of them in GetBulk's iAttributes or iFilter.
        /// </summary>
        public static readonly string ATTRIBUTE_ConnectLimitHours = "ConnectLimitHours";
        public static readonly string ATTRIBUTE_Controller = "Controller";
        public static readonly string ATTRIBUTE_DisableAutoRestart = "DisableAutoRestart";
        public static readonly string ATTRIBUTE_Failed = "Failed";
        public static readonly string ATTRIBUTE_LastEnableTime = "LastEnableTime";
        public static readonly string ATTRIBUTE_LogBuffer = "LogBuffer";
        public static readonly string ATTRIBUTE_LogLevel = "LogLevel";
        public static readonly string ATTRIBUTE_ReconnectAttempts = "ReconnectAttempts";
        public static readonly string ATTRIBUTE_ReconnectLimit = "ReconnectLimit";
        public static readonly string ATTRIBUTE_Running = "Running";
        public static readonly string ATTRIBUTE_SSHIsExited = "SSHIsExited";
        public static readonly string ATTRIBUTE_ServerIpAddr = "ServerIpAddr";
        public static readonly string ATTRIBUTE_TermIsExited = "TermIsExited";
        public static readonly string ATTRIBUTE_TermRunning = "TermRunning";
        // Methods
        public static readonly string METHOD_Reset = "Reset";
        /// <summary>
        /// TermStart and TermStop are sent by StartTerminal and StopTerminal, whose method names
        /// differ from these strings.
        /// </summary>
        public static readonly string METHOD_Start = "Start";
        public static readonly string METHOD_Stop = "Stop";
        public static readonly string METHOD_TermStart = "TermStart";
        public static readonly string METHOD_TermStop = "TermStop";

        protected override String GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// Returns a new one-entry list on each call; Get filters on this same attribute.
        /// </summary>
        protected override List<String> GetKeyAttributes()
        {
            List<String> keyAttributes = new List<String>(1);

            // KEY = ATTRIBUTE_Controller;
            keyAttributes.Add(ATTRIBUTE_Controller);

            return keyAttributes;
        }


        /// <summary>
        /// Private: within this class only GetBulk calls it, once per node list.
        /// </summary>
        private MCSSHObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Example: iController 1 becomes filter {"Controller": "1"}; attributes are null, so the
        /// default set is fetched, and the call runs synchronously.
        /// </summary>
        public static MCSSHObject Get(StorageCenter iSystemCom, UInt32 iController)
        {
            // Build Unique Object Attribute filter
            Dictionary<String, String> objectAttributesFilter = new Dictionary<String, String>(1);
            objectAttributesFilter.Add(ATTRIBUTE_Controller, Convert.ToString(iController));

            // bulk get default attributes for this single object
            List<MCSSHObject> objects = MCSSHObject.GetBulk(iSystemCom, null, objectAttributesFilter, false);

            // return first object
            //      should only be one
            MCSSHObject anObject = null;
            // With no match the result is null; if several node lists match, only the first is
            // kept.
            if (objects != null && objects.Count > 0)
            {
                anObject = objects[0];
            }

            return anObject;
        }
        /// <summary>
        /// Null iAttributes or iFilter pass through unchanged; the result is a new list in the
        /// order GetBulkInternal yields node lists, empty if it yields none.
        /// </summary>
        public static List<MCSSHObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<MCSSHObject> objects = new List<MCSSHObject>();
            foreach (XmlNodeList dataNode in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objects.Add(new MCSSHObject(dataNode));
            }
            return objects;
        }
        /// <summary>
        /// These overloads fill unused arguments with null, and all but this one pass false for
        /// iDoAsync.
        /// </summary>
        public static List<MCSSHObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return MCSSHObject.GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<MCSSHObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return MCSSHObject.GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<MCSSHObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return MCSSHObject.GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<MCSSHObject> GetBulk(StorageCenter iSystemCom)
        {
            return MCSSHObject.GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// Each action method passes iSystemCom and its own METHOD_ name to RunMethod and returns
        /// that result unchanged.
        /// </summary>
        public bool Reset(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Reset);
        }
        public bool Start(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Start);
        }
        public bool Stop(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Stop);
        }
        public bool StartTerminal(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_TermStart);
        }
        public bool StopTerminal(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_TermStop);
        }


        /// <summary>
        /// Stored as an int; the casts both ways are unchecked, so a number with no matching
        /// AdminStatus member still reads back as that number.
        /// </summary>
        public AdminStatus AdminStatus
        {
            get
            {
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value);
            }
        }

        public UInt32 ConnectLimitHours
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ConnectLimitHours);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ConnectLimitHours, value);
            }
        }

        /// <summary>
        /// Key attribute, so it has no setter.
        /// </summary>
        public UInt32 Controller
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Controller);
            }
        }

        /// <summary>
        /// The getter and setter use the same 1 and 0 pair, so a value written here reads back as
        /// the same bool.
        /// </summary>
        public Boolean DisableAutoRestart
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_DisableAutoRestart, 1, 0, false);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_DisableAutoRestart, value, 1, 0);
            }
        }

        /// <summary>
        /// Failed, Running, SSHIsExited, TermIsExited and TermRunning are read-only flags read with
        /// the same 1, 0, false arguments.
        /// </summary>
        public Boolean Failed
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_Failed, 1, 0, false);
            }
        }

        public String LastEnableTime
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_LastEnableTime);
            }
        }

        public String LogBuffer
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_LogBuffer);
            }
        }

        /// <summary>
        /// Goes through the uint accessors, unlike AdminStatus, which uses the int ones.
        /// </summary>
        public SSHLogLevel LogLevel
        {
            get
            {
                return (SSHLogLevel)GetAttributeUInt(ATTRIBUTE_LogLevel);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_LogLevel, (uint)value);
            }
        }

        public UInt32 ReconnectAttempts
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ReconnectAttempts);
            }
        }

        public UInt32 ReconnectLimit
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ReconnectLimit);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ReconnectLimit, value);
            }
        }
        
        public Boolean Running
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_Running, 1, 0, false);
            }
        }

        /// <summary>
        /// The property name differs in case from the ServerIpAddr attribute it reads and writes.
        /// </summary>
        public String ServerIPAddress
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ServerIpAddr);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_ServerIpAddr, value);
            }
        }

        public Boolean SSHIsExited
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_SSHIsExited, 1, 0, false);
            }
        }

        public Boolean TermIsExited
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_TermIsExited, 1, 0, false);
            }
        }

        public Boolean TermRunning
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_TermRunning, 1, 0, false);
            }
        }

    }
}
