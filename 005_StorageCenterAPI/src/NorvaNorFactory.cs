/*
 * Sends commands to a storage system over XML: callers choose a table type, a command name, an
 * optional subtype, a method and attributes, and get back an XMLResult. The many public static
 * helpers narrow down to DoSubCommand. Synchronous calls go to DoSubCommandFinal, which takes one
 * process-wide lock and hands the work to a RunCommandThread. That thread builds the attribute
 * XML, picks an LDAP or non-LDAP connection from the StorageCenter's settings, runs the request on
 * a worker thread bounded by Timeout, retries listed methods, and writes the error code, message
 * and result back onto the StorageCenter. Separate helpers log on, verify, log off and ping
 * through the same connection classes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using StorageCenterAPI.XML;
using System.Threading;

namespace StorageCenterAPI
{
    /// <summary>
    /// Has only static members. Every command helper ends up in DoSubCommand with a command name
    /// from the METHOD_ constants and a table type from the TYPE_ constants.
    /// </summary>
    internal class NorvaNorFactory
    {
        /*
         * Command Subsystems
         */
        public const string METHOD_GET = "NAME_GET";
        /// <summary>
        /// The METHOD_ values are command names passed as iCommandName, not as iMethod. Each
        /// already carries the "NAME_" prefix, so METHOD_GET equals NAME_NAME + "GET", which is how
        /// CallSubCommand builds its names.
        /// </summary>
        public const string METHOD_GETBULK = "NAME_GETBULK";
        public const string METHOD_CREATE = "NAME_CREATE";
        public const string METHOD_DELETE = "NAME_DELETE";
        public const string METHOD_METHOD = "NAME_METHOD";
        public const string METHOD_MODIFY = "NAME_MODIFY";
        public const string METHOD_OPEN = "NAME_OPEN";
        public const string METHOD_CLOSE = "NAME_CLOSE";
        public const string METHOD_GET2 = "NAME_GET2";
        public const string METHOD_GETCNT = "NAME_GETCNT";
        public const string METHOD_GETBULKCNT = "NAME_GETBULKCNT";
        public const string METHOD_GETBULKRESET = "NAME_GETBULKRESET";
        public const string METHOD_RESETLOG = "NAME_RESETLOG";
        public const string METHOD_COUNT = "NAME_COUNT";
        public const string METHOD_RESET = "NAME_RESET";
        public const string METHOD_SHUTDOWN = "NAME_SHUTDOWN";
        public const string METHOD_RESTART = "NAME_RESTART";
        public const string METHOD_VTABLE = "NAME_VTABLE";
        public const string METHOD_MTABLE = "NAME_MTABLE";
        public const string METHOD_ATABLE = "NAME_ATABLE";
        public const string METHOD_SEND = "NAME_SEND";
        public const string METHOD_WHOAMI = "NAME_WHOAMI";
        public const string METHOD_SCHEMA = "NAME_SCHEMA";
        public const string METHOD_GETBULKINDEX = "NAME_GETBULKINDEX";
        public const string METHOD_GROUPBY = "NAME_GROUPBY";
        /*
         * Portal Subsystem
         */
        public const string NAME_NAME = "NAME_";
        /// <summary>
        /// DoCommandThreadStart puts NAME_TYPE in front of the table type and NAME_SNAME in front
        /// of the subtype. For example, TYPE_VOLUME becomes "TYPE_VOLUME" and SUBTYPE_RAID_REBUILD
        /// becomes "SNAME_RAID_REBUILD".
        /// </summary>
        public const string NAME_TYPE = "TYPE_";
        public const string NAME_SNAME = "SNAME_";
        /*
         * Command Parameters
         */
        // TYPE_STRING values
        public const string TYPE_BPMON = "BPMON";
        /// <summary>
        /// The TYPE_ values are the iTableName arguments and are sent exactly as written, with case
        /// kept. So "DiskManager" and "Virtualization" go out in mixed case, unlike most of the
        /// others.
        /// </summary>
        public const string TYPE_EXTSOAP = "MCSOAP";
        public const string TYPE_SYSTEM = "SYSTEM";
        public const string TYPE_CONTROLLER = "CONTROLLER";
        public const string TYPE_LICENSE = "LICENSE";
        public const string TYPE_DISKFOLDER = "DISK_FOLDER";
        public const string TYPE_DISKGLOBAL = "DISK_GLOBAL";
        public const string TYPE_DISKMANAGER = "DiskManager";
        public const string TYPE_GENERIC = "GENERIC";
        public const string TYPE_SERVERFOLDER = "SERVER_FOLDER";
        public const string TYPE_VOLUMEFOLDER = "VOLUME_FOLDER";
        public const string TYPE_VOLUMEGLOBAL = "VOLUME_GLOBAL";
        public const string TYPE_CMS = "CMS";
        public const string TYPE_SERVER = "SERVER";
        public const string TYPE_SERVERWWN = "SERVER_WWNAME";
        public const string TYPE_MAPPING = "MAPPING";
        public const string TYPE_VOLUME = "VOLUME";
        public const string TYPE_PAGEPOOL = "PAGEPOOL";
        public const string TYPE_CACHE = "CACHE";
        public const string TYPE_DISK = "DISK";
        public const string TYPE_DISKCLASS = "DISKCLASS";
        public const string TYPE_PITC = "PITC";
        public const string TYPE_HISTORY = "HISTORY";
        public const string TYPE_RMCONTROLLER = "RMCONTROLLER";
        public const string TYPE_RPORT = "RPORT";
        public const string TYPE_LPORT = "LPORT";
        public const string TYPE_RMLOCALPORT = "RMLOCALPORT";
        public const string TYPE_REPLICATION = "REPLICATION";
        public const string TYPE_SYNCREPLICATION = "SYNCREPLICATION";
        public const string TYPE_ASYNCREPLICATION = "ASYNCREPLICATION";
        public const string TYPE_SNAPSHOTGLOBAL = "SNAPSHOTGLOBAL";
        public const string TYPE_PAGEPOOLCLASS = "PAGEPOOLCLASS";
        public const string TYPE_PHONEHOME = "PHONE_HOME";
        public const string TYPE_USER = "USER";
        public const string TYPE_MCVALUES = "MCVALUES";
        public const string TYPE_SCSII = "SCSII";
        public const string TYPE_RAID = "RAID";
        public const string TYPE_ALERT = "ALERT";
        public const string TYPE_SCSIINTANCE = "SCSI_INSTANCE";
        public const string TYPE_CRASH = "CRASH";
        public const string TYPE_SCHEDULE = "SCHEDULE";
        public const string TYPE_TEMPLATE = "TEMPLATE";
        public const string TYPE_TEMPLATE_MAP = "TEMPLATE_MAP";
        public const string TYPE_SCHEDXML = "SCHEDXML";
        public const string TYPE_REPLIPCSERVICE = "REPLICATIONIPCSERVICE";
        /// <summary>
        /// Has the same value as TYPE_BPMON, so the two names are interchangeable wherever a string
        /// comparison is made.
        /// </summary>
        public const string TYPE_BPMONPROCESS = "BPMON";
        public const string TYPE_ISCSIBOOTCONFIG = "ISCSIBOOTCONFIG";
        public const string TYPE_PING = "PING";
        public const string TYPE_SESSION = "SESSION";
        public const string TYPE_FILE = "FILE";
        public const string TYPE_TESTERROR = "TESTERR";
        public const string TYPE_TESTON = "TESTON";
        public const string TYPE_SNMP = "SNMP";
        public const string TYPE_MCTIME = "MCTIME";
        public const string TYPE_MEMSMALLBLOCK = "MEMSMALLBLOCK";
        public const string TYPE_ACCESSLIST = "ACCESSLIST";
        public const string TYPE_IPFILTER = "IPFILTER";
        public const string TYPE_TBLDIRECT = "TBLDIRECT";
        public const string TYPE_ACL = "ACL";
        public const string TYPE_SCSIT = "SCSIT";
        public const string TYPE_RAIDGLOBAL = "RAIDGLOBAL";
        public const string TYPE_REPLICATIONIPCSESSION = "REPLICATIONIPCSESSION";
        public const string TYPE_ISCSITRANSLOCAL = "ISCSITRANSLOCAL";
        public const string TYPE_MCTEST = "MCTEST";
        public const string TYPE_LOG = "LOG";
        public const string TYPE_DEFAULTS = "DEFAULTS";
        public const string TYPE_SYSMON = "SYSMON";
        public const string TYPE_JBOD = "JBOD";
        public const string TYPE_ISCSITRANSREMOTE = "ISCSITRANSREMOTE";
        public const string TYPE_ACCONTROL = "ACCONTROL";
        public const string TYPE_CHA1 = "CHA";
        public const string TYPE_PSTATS = "PSTATS";
        public const string TYPE_UBD = "UBD";
        public const string TYPE_SYSUPS = "SYSUPS";
        public const string TYPE_MCSRM = "MCSRM";
        public const string TYPE_MCGENCON = "MCGENCON";
        /// <summary>
        /// Has the same value as TYPE_REPLIPCSERVICE.
        /// </summary>
        public const string TYPE_REPLICATIONIPCSERVICE = "REPLICATIONIPCSERVICE";
        public const string TYPE_MCERROR = "MCERROR";
        public const string TYPE_MCERRORCOUNT = "MCERRORCOUNT";
        public const string TYPE_MCERRORTEST = "MCERRORTEST";
        public const string TYPE_LICENSEFEATURE = "LICENSEFEATURE";
        public const string TYPE_MCPHHOME = "MCPHHOME";
        public const string TYPE_IOTEST = "IOTEST";
        public const string TYPE_LPORT_STATS = "LPORT_STATS";
        public const string TYPEISCSILPORTSTATS = "ISCSI_LPORT_STATS";
        public const string TYPE_MEMTEST = "MEMTEST";
        public const string TYPE_ISCSIREMOTEPORTCONFIG = "ISCSIREMOTEPORTCONFIG";
        public const string TYPE_ISCSILOCALPORTDYNAMICCONFIG = "ISCSILOCALPORTDYNAMICCONFIG";
        public const string TYPE_REPLICATIONQOS = "REPLICATIONQOS";
        public const string TYPE_REPLICATIONQOSSCHEDULE = "REPLICATIONQOSSCHEDULE";
        public const string TYPE_REMOTESYSCONFIG = "REMOTESYSCONFIG";
        public const string TYPE_REMOTECONTROLLERCONFIG = "REMOTECONTROLLERCONFIG";
        public const string TYPE_MCSSH = "MCSSH";
        public const string TYPE_CSOWNEDDISKS = "CSOWNEDDISKS";
        public const string TYPE_JBODGLOBAL = "JBODGLOBAL";
        public const string TYPE_HISTORYCLASS = "HISTORYCLASS";
        public const string TYPE_VIRTUALIZATION = "Virtualization";
        public const string TYPE_IPC = "IPC";
        public const string TYPE_IPCDESTINATION = "IPCDESTINATION";
        public const string TYPE_IPCPATH = "IPCPATH";
        public const string TYPE_QLA23XX = "QLA23XX";
        public const string TYPE_QLA24XX = "QLA24XX";
        public const string TYPE_QLA40XX = "QLA40XX";
        public const string TYPE_QLA40XXCM = "QLA40XXCM";
        public const string TYPE_JBODMANAGER = "JBOD_MANAGER";
        public const string TYPE_ALERTOBJECT = "ALERTOBJECT";
        public const string TYPE_ALERTDEFINITION = "ALERTDEFINITION";

        public const string TYPE_SCUPGRADEGLOBAL = "SCUGLOBAL";
        public const string TYPE_SCUPGRADEVERSION = "SCUVERSION";
        public const string TYPE_SCUPGRADEFILE = "SCUFILE";
        public const string TYPE_SCUPGRADECOMPONENT = "SCUCOMPONENT";
        public const string TYPE_SCUPGRADECONTROLLER = "SCUCONTROLLER";

        public const string TYPE_HISTORYPROFILE = "HISTORYPROFILE";
        public const string TYPE_HISTORYPROFILECLASS = "HISTORYPROFILECLASS";

        public const string TYPE_MAPPINGPROFILE = "MAPPINGPROFILE";
        public const string TYPE_MAPPINGOS = "MAPPINGOS";
        public const string TYPE_MAPPINGSERVER = "MAPPINGSERVER";
        public const string TYPE_MAPPINGRPERSON = "MAPPINGREMOTEPERSONALITY";
        public const string TYPE_MAPPINGGLOBAL = "MAPPINGGLOBAL";
        public const string TYPE_MAPPINGSUBPROFILE = "MAPPINGSUBPROFILE";

        // SNAME_STRING values
        public const string SUBTYPE_DISK_BLOCK = "DISK_BLOCK";
        /// <summary>
        /// The SUBTYPE_ values are iSubType or iSubCommand arguments. Like the table types, they
        /// are sent with their case kept, once the SNAME_ prefix is added.
        /// </summary>
        public const string SUBTYPE_DISKMANAGER_CATALOG = "Catalog";
        public const string SUBTYPE_SCSII_DEV = "SCSII_DEV";
        public const string SUBTYPE_RAID_REBUILD = "RAID_REBUILD";
        public const string SUBTYPE_RAID_EXTENT = "RAID_EXTENT";
        public const string SUBTYPE_RAID_SCRUB = "RAID_SCRUB";
        public const string SUBTYPE_ALERTCAT = "ALERT_CATEGORY";
        public const string SUBTYPE_DISK_ALLOCATION = "DISK_ALLOCATION";
        public const string SUBTYPE_SCSIT_AINIT = "SCSIT_AINIT";
        public const string SUBTYPE_USER_USERGROUP = "USER_USERGROUP";
        public const string SUBTYPE_USER_USERMAP = "USER_USERMAP";
        public const string SUBTYPE_SCSIT_VOL = "SCSIT_VOL";
        public const string SUBTYPE_ACL_GROUPMAP = "ACL_GROUPMAP";
        public const string SUBTYPE_ALERT_USERMAP = "ALERT_USERMAP";
        public const string SUBTYPE_JBOD_DISK = "JBOD_DISK";
        public const string SUBTYPE_JBOD_POWER = "JBOD_POWER";
        public const string SUBTYPE_JBOD_COOLING = "JBOD_COOLING";
        public const string SUBTYPE_JBOD_TEMP = "JBOD_TEMP";
        public const string SUBTYPE_JBOD_ALARM = "JBOD_ALARM";
        public const string SUBTYPE_JBOD_DOOR = "JBOD_DOOR";
        public const string SUBTYPE_JBOD_ENCLCTRL = "JBOD_ENCLCTRL";
        public const string SUBTYPE_JBOD_UPS = "JBOD_UPS";
        public const string SUBTYPE_JBOD_ENCL = "JBOD_ENCL";
        public const string SUBTYPE_JBOD_PORT = "JBOD_PORT";
        public const string SUBTYPE_JBOD_VOLT = "JBOD_VOLT";
        public const string SUBTYPE_JBOD_SENSOR = "JBOD_SENSOR";
        public const string SUBTYPE_JBOD_TARGET = "JBOD_TARGET";
        public const string SUBTYPE_JBOD_INITR = "JBOD_INITR";
        public const string SUBTYPE_JBOD_COMM = "JBOD_COMM";
        public const string SUBTYPE_JBOD_DISP = "JBOD_DISP";
        public const string SUBTYPE_SYSMON_POWER = "SYSMON_POWER";
        public const string SUBTYPE_SYSMON_TEMP = "SYSMON_TEMP";
        public const string SUBTYPE_SYSMON_FAN = "SYSMON_FAN";
        public const string SUBTYPE_SYSMON_VOLTAGE = "SYSMON_VOLTAGE";
        public const string SUBTYPE_SYSMON_PROCESSOR = "SYSMON_PROCESSOR";
        public const string SUBTYPE_ALERT_PHOME = "ALERT_PHOME";
        public const string SUBTYPE_PSTATS_LIST = "PSTATS_LIST";
        public const string SUBTYPE_PSTATS_REPS = "PSTATS_REPS";
        public const string SUBTYPE_PSTATS_STATS = "PSTATS_STATS";
        public const string SUBTYPE_CACHE_STATS = "CACHE_STATS";
        public const string SUBTYPE_SCSII_DLUN = "SCSII_DLUN";
        public const string SUBTYPE_SCSII_DLUNID = "SCSII_DLUNID";
        public const string SUBTYPE_SCSII_DTPORT = "SCSII_DTPORT";
        public const string SUBTYPE_PHONE_HOME_LOG = "PHONE_HOME_LOG";
        public const string SUBTYPE_PHONE_HOME_ALERT = "PHONE_HOME_ALERT";
        public const string SUBTYPE_PHONE_HOME_CONFIG = "PHONE_HOME_CONFIG";
        public const string SUBTYPE_PHONE_HOME_DUMP = "PHONE_HOME_DUMP";
        public const string SUBTYPE_PHONE_HOME_REPORT = "PHONE_HOME_REPORT";
        public const string SUBTYPE_PHONE_HOME_STORINV = "PHONE_HOME_STORINV";
        public const string SUBTYPE_PHONE_HOME_MCERRCNT = "PHONE_HOME_MCERRCNT";
        public const string SUBTYPE_PHONE_HOME_ALLTABLE = "PHONE_HOME_ALLTABLE";
        public const string SUBTYPE_VOLUME_RAID = "VOLUME_RAID";
        public const string SUBTYPE_MCSRM_DPOOLHISTORY = "MCSRM_DPOOLHISTORY";
        public const string SUBTYPE_MCSRM_DPOOLSTATS = "MCSRM_DPOOLSTATS";
        public const string SUBTYPE_PHONE_HOME_DISKFILE = "PHONE_HOME_DISKFILE";
        public const string SUBTYPE_MCSRM_DCLASSHISTORY = "MCSRM_DCLASSHISTORY";
        public const string SUBTYPE_MCSRM_DCLASSSTATS = "MCSRM_DCLASSSTATS";
        public const string SUBTYPE_PHONE_HOME_MCERRFILE = "PHONE_HOME_MCERRFILE";
        public const string SUBTYPE_MCSRM_PCLASSSTATSHIST = "MCSRM_PCLASSSTATSHIST";
        public const string SUBTYPE_VIRTUALIZATION_CMMSETTINGS = "CMSSettings";
        public const string SUBTYPE_IPC_CONNECTION = "IPCConnection";
        public const string SUBTYPE_IPC_LOCALDEVICE = "IPCSCSIDevice";
        public const string SUBTYPE_IPC_REMOTEDEVICE = "IPCSCSIRemDevice";
        public const string SUBTYPE_QLAXXXX_BOOTCONFIG = "BootConfig";
        public const string SUBTYPE_JBOD_AUDIBLEALARM = "AudibleAlarm";
        public const string SUBTYPE_JBOD_COMMPORTS = "CommPorts";
        public const string SUBTYPE_JBODMGR_COOLING = "Cooling";
        public const string SUBTYPE_JBODMGR_CURRENT = "CurrentSensor";

        /*
        * Subsystem values
        */
        public const string SUBSYSTEM_RAID = "RAID";

        /*
        * Table values
        */
        public const string TABLE_RebuildLauncher = "RebuildLauncher";
        /// <summary>
        /// The TABLE_ names pair with a Subsystem value such as SUBSYSTEM_RAID in the
        /// TableDirectGetBulk helpers, which send them as the "Tablename" attribute against
        /// TYPE_TBLDIRECT.
        /// </summary>
        public const string TABLE_ScrubLauncher = "ScrubLauncher";
        public const string TABLE_Scrub = "Scrub";

        /*
         * Other constants
         */
        public const string SC_SESSION_COOKIE_KEY           = "mod_auth_sc";
        /// <summary>
        /// VerifySession and DeleteSession only talk to the system when SessionHandle contains
        /// SC_SESSION_COOKIE_KEY. DoesSCSupportLDAP reports LDAP support exactly when the config
        /// info has the key SC_INIT_PARAMS_LDAPKEY.
        /// </summary>
        public const string SC_INIT_PARAMS_LDAPKEY          = "adminStatus";

        // lock used to serialize xmlrequests (SC can't handle them simultaneous)
        static object serializationLock = new object();

        // network operation timeout
        private static int timeout = 300000; //5 min

        /// <summary>
        /// The value is in milliseconds and is read anew on each attempt in RunCommandThread.Run. A
        /// change therefore affects every later command in the process. It is passed to
        /// Thread.Join, where -1 means wait forever and other negative values throw.
        /// </summary>
        public static int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        // private class used to run the command of our system in another thread for timeout
        private class RunCommandThread
        {
            // link to our associated StorageCenter
            private StorageCenter   system;
            // command type/name/method/filter
            private string          commandType;
            /// <summary>
            /// These fields hold the arguments for a single command. They are set once in the
            /// constructor and read by the worker thread in DoCommandThreadStart.
            /// </summary>
            private Dictionary<string, string> attributeList;
            private string          commandMethod;
            private string          commandName;
            private string          commandSubType;
            private string          asyncName;
            private string          extraXML;
            private List<XMLFilter> xmlFilterList;
            /// <summary>
            /// Written by the worker thread and read by Run and by the CommandResult property. It
            /// stays null only while no attempt has assigned it, for example when every attempt
            /// timed out.
            /// </summary>
            private XMLResult       commandResult;
            /// <summary>
            /// True when DoSubCommandFinal found the iMethod argument in RetryCommands. Only then
            /// does Run try again after an attempt that produced no result.
            /// </summary>
            private bool            doRetries;
            /// <summary>
            /// Counts the failed attempts so far. Run compares it against system.RetryCount to stop
            /// the loop.
            /// </summary>
            private int             retryCount;

            // constructor
            public RunCommandThread(StorageCenter   iSys,         string              iCommandType,   Dictionary<string, string>  iAttrList,   
                                    string          iCommandMethod, string          iCommandName,   string                      iCommandSubType, 
                                    string          iAsyncName,     string          iExtraXML,   List<XMLFilter>                iFilter,
                                    bool            iDoRetries)
            {
                // Only stores the arguments. No connection is made until Run starts a worker
                // thread.
                system          = iSys;

                commandType     = iCommandType;
                attributeList   = iAttrList;
                commandMethod   = iCommandMethod;
                commandName     = iCommandName;
                commandSubType  = iCommandSubType;
                asyncName       = iAsyncName;
                extraXML        = iExtraXML;
                xmlFilterList   = iFilter;
                doRetries       = iDoRetries;
            }

            // method to run our thread
            public void Run()
            {
                // Each attempt runs DoCommandThreadStart on a new thread and waits up to timeout
                // for it. A thread still running at that point is aborted. The loop repeats only
                // when retries are allowed and commandResult is still null. A worker that finishes
                // normally, even with an exception it caught, always leaves a non-null result, so
                // errors reported that way are not retried.
                Thread cmdThread;

               // keep trying until max retries for retryable commands
                do
                {
                    // spawn our command thread
                    cmdThread = new Thread(new ThreadStart(DoCommandThreadStart)) { Name = "Command execution thread" };
                    // Every attempt uses a fresh thread, because a thread that has finished or
                    // been aborted cannot be started again.
                    cmdThread.Start();

                    // wait for finish or timeout before killing it if it hasn't finished.
                  
                    if (cmdThread.Join(timeout) == false)
                    {
                        // kill our thread
                        cmdThread.Abort();
                    }

                    // see if we should try again
                    if ((doRetries == true) && (commandResult == null))
                    {
                        // Since a do/while runs at least once, the total number of attempts is at
                        // most system.RetryCount, with a floor of one. For example, with
                        // RetryCount 3 and every attempt timing out, retryCount goes 1, 2, 3 and
                        // the loop exits after three attempts. With RetryCount 0 or 1 there is a
                        // single attempt.
                        retryCount++;
                    }
                    else
                    {
                        // Leaves the loop when retries are off or a result arrived. In that case
                        // retryCount keeps the number of earlier failures.
                        break;
                    }
                } while (retryCount < system.RetryCount);
            }

            /// <summary>
            /// Runs on the worker thread. It clears the StorageCenter's error state, serialises the
            /// attributes, picks the connection type and sends the command, then copies the outcome
            /// onto the StorageCenter. Because that status is written only at the end, an aborted
            /// attempt leaves ErrorCode and CommandResult as ResetErrorStatus set them.
            /// </summary>
            private void DoCommandThreadStart()
            {
                // Collects one XML element per attribute. This becomes the body that XMLCmd
                // receives.
                StringBuilder xmlStr = new StringBuilder();

                // Set our system status
                system.ResetErrorStatus();

                // Append attribute lists together if needed..if any
                if (attributeList != null)
                {
                    // put the attributes into the command
                    foreach (KeyValuePair<string, string> attributePair in attributeList)
                    {
                        // A null value becomes an empty element. For example,
                        // {"Index":"5","Name":null} yields "<Index>5</Index>\n<Name/>\n", with the
                        // elements in the dictionary's enumeration order.
                        if (attributePair.Value == null)
                        {
                            xmlStr.AppendFormat("<{0}/>\n", attributePair.Key);
                        }
                        else
                        {
                            // The value is inserted as given, with no change to its characters.
                            xmlStr.AppendFormat("<{0}>{1}</{0}>\n", attributePair.Key, attributePair.Value);
                        }
                    }
                }

                // execute command
                XMLComBase comCnx = null;
                // LDAP connections authenticate with the session cookie handle. The others use
                // RequestKey. Both take Host and UseSecureConnection from the StorageCenter.
                if (system.LDAPSupport == true)
                {
                    XMLComLDAP comCnxLDAP = new XMLComLDAP(system.Host, system.UseSecureConnection, system.SessionHandle);
                    comCnx = comCnxLDAP;
                }
                else
                {
                    XMLCom comCnxNonLDAP = new XMLCom(system.Host, system.UseSecureConnection, system.RequestKey);
                    comCnx = comCnxNonLDAP;
                }

                // generate our type string
                string typeString = NAME_TYPE + commandType;

                // generate our subtype if we need one
                string subTypeString = commandSubType==null ? null : NAME_SNAME + commandSubType;

                // generate our list of command components
                try
                {
                    // When there is no subtype, subTypeString is null, so the command carries only
                    // the type string. An empty attribute list gives an empty body string.
                    XMLCmd cmd = new XMLCmd(commandName, subTypeString, typeString, xmlStr.ToString(), commandMethod, xmlFilterList, extraXML);

                    // execute command
                    if (asyncName != null)
                    {
 
                        if (comCnx != null)
                        {
                            // Any non-null asyncName sends the command through the asynchronous
                            // retrieval call, under that name.
                            commandResult = comCnx.RetrieveCmdDataAsync(cmd, asyncName);
                        }
                        
                    }
                    else
                    {
                        if (comCnx != null)
                        {
                            // The synchronous path returns whatever RetrieveCmdData gives, which
                            // may be null. The check below handles that case.
                            commandResult = comCnx.RetrieveCmdData(cmd);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception from building or sending the command becomes an
                    // ApplicationSpecific result that carries the exception message. This gives
                    // Run a non-null result, so no retry follows.
                    commandResult = new XMLResult();
                    commandResult.ErrorCode = ErrorCode.ApplicationSpecific;
                    commandResult.ErrorMessage = "Exeception running command: " + e.Message;
                }
                // check for our null value if we got nothing back
                if (commandResult == null)
                {
                    // Turns a null result into an explicit error. After this point the
                    // StorageCenter always receives a result object.
                    commandResult = new XMLResult();
                    commandResult.ErrorCode = ErrorCode.ApplicationSpecific;
                    commandResult.ErrorMessage = "NULL command result returned";
                }

                // set our system status
                system.ErrorCode = (int)commandResult.ErrorCode;
                // Copies the outcome onto the shared StorageCenter. Callers can therefore read
                // ErrorCode, ErrorString and CommandResult from it as well as from the returned
                // value.
                system.ErrorString = commandResult.ErrorMessage;
                system.CommandResult = commandResult;
            }

            /// <summary>
            /// Read by DoSubCommandFinal once Run returns. It is null when no attempt completed.
            /// </summary>
            public XMLResult CommandResult
            {
                get { return commandResult; }
            }
        }

        /// <summary>
        /// Logs on with User and Password and returns whatever LogOn returns. The connection type
        /// follows the StorageCenter's LDAPSupport flag, not a query to the system.
        /// </summary>
        public static string CreateSession(StorageCenter iSCCom)
        {
            XMLComBase comCnx = null;
            if (iSCCom.LDAPSupport == true)
            {
                comCnx = new XMLComLDAP(iSCCom.Host, iSCCom.UseSecureConnection);
            }
            else
            {
                comCnx = new XMLCom(iSCCom.Host, iSCCom.UseSecureConnection);
            }

            // return our result
            return comCnx.LogOn(iSCCom.User, iSCCom.Password);
        }

        /// <summary>
        ///  Creates an authenticated SC session
        /// </summary>
        /// <param name="iSCCom"></param>
        /// <returns></returns>
        public static string CreateSessionWithSecurityHandle(StorageCenter iSCCom)
        {
            // Unlike CreateSession, this asks the system whether LDAP is configured, using
            // DoesSCSupportLDAP, rather than trusting the LDAPSupport flag.
            XMLComBase comCnx = null;

            if (DoesSCSupportLDAP(iSCCom) == true)
            {
                try
                { 
                    // A failure to construct the LDAP connection is caught here. DeleteSession
                    // then logs off the stored session, if it has a cookie handle.
                    comCnx = new XMLComLDAP(iSCCom.Host, iSCCom.UseSecureConnection);
                }
                catch
                { 
                    // drop any previous session
                    DeleteSession(iSCCom);
                }
            }
            else
            {
                comCnx = new XMLCom(iSCCom.Host, iSCCom.UseSecureConnection);
            }

            // return our result
            return comCnx.LogOnWithSecurityHandle(iSCCom.User, iSCCom.Password);
        }

        /// <summary>
        /// Returns true only when the stored SessionHandle holds the session cookie key and the
        /// system accepts that cookie. A null, empty or cookie-less handle returns false without
        /// any network call.
        /// </summary>
        public static bool VerifySession(StorageCenter iSCCom)
        {
            try
            {
                // Don't try to verify a session if we have no security handle
                if ((string.IsNullOrEmpty(iSCCom.SessionHandle) == false) && (iSCCom.SessionHandle.Contains(SC_SESSION_COOKIE_KEY) == true))
                {
                    // Always uses the LDAP connection class, because only cookie-based sessions
                    // can be checked.
                    XMLComLDAP comCnx = new XMLComLDAP(iSCCom.Host, iSCCom.UseSecureConnection, iSCCom.SessionHandle);
                    // return our result
                    return comCnx.VerifyLDAPCredCookie();
                }
            }
            catch
            {
                // If verification throws, the session is logged off and the method falls through
                // to return false.
                DeleteSession(iSCCom);
            }
            return false;
        }

        /// <summary>
        /// Logs off only sessions whose handle carries the cookie key and returns LogOff's string.
        /// Otherwise it returns null and nothing is sent.
        /// </summary>
        public static string DeleteSession(StorageCenter iSCCom)
        {
            if ((string.IsNullOrEmpty(iSCCom.SessionHandle) == false) && (iSCCom.SessionHandle.Contains(SC_SESSION_COOKIE_KEY) == true))
            {
                XMLComLDAP comCnx = new XMLComLDAP(iSCCom.Host, iSCCom.UseSecureConnection, iSCCom.SessionHandle);

                // return our result
                return comCnx.LogOff();
            }

            return null;
        }

        public static bool PingSystem(StorageCenter iSCCom)
        {
            // Uses the non-LDAP connection with no credentials, together with the StorageCenter's
            // own secure-connection setting.
            XMLCom comCnx = new XMLCom(iSCCom.Host, iSCCom.UseSecureConnection);

            // return our result
            return comCnx.Ping();
        }

        // Check if LDAP is supported; if it is configured
        // then the config info will contain a key "adminStatus"
        private static bool DoesSCSupportLDAP(StorageCenter isCCom)
        {
            // Starts empty, so that if fetching the config throws, the key lookup below still runs
            // and returns false.
            Dictionary<string, string>  scInitConfig = new Dictionary<string,string>();
            
            try
            {
                XMLCom comCnx = new XMLCom(isCCom.Host, isCCom.UseSecureConnection);
                // The config info is fetched over a non-LDAP connection without credentials.
                scInitConfig = comCnx.getSCConfigInfo();
            }
            catch
            {
                // A failed fetch also drops the current cookie session before LDAP support is
                // reported as absent.
                DeleteSession(isCCom);
            }
            // return our result
            if(scInitConfig.ContainsKey(SC_INIT_PARAMS_LDAPKEY) == false)
            { 
                // When the key is missing, LDAP support is reported as absent. Its value is never
                // checked; only the presence of the key counts.
                return false;
            }
            else
            { 
             // This branch runs only when the key exists, so it always returns true.
             return scInitConfig.ContainsKey(SC_INIT_PARAMS_LDAPKEY);
            }
        }

        public static bool PingSystem(string iHost)
        {
            // Always asks for a secure connection, since there is no StorageCenter here to provide
            // the setting.
            XMLCom comCnx = new XMLCom(iHost,true);

            // return our result
            return comCnx.Ping();
        }

        /// <summary>
        /// The single synchronous entry point. It holds serializationLock for the whole run, which
        /// includes every retry, so one call can block other callers for up to RetryCount times
        /// Timeout. Retries are enabled when iMethod, not iCommandName, is one of the RetryCommands
        /// entries.
        /// </summary>
        public static XMLResult DoSubCommandFinal(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes,
                                               string iMethod, string iCommandName, string iSubType, string iAsyncName, List<XMLFilter> iFilter, string iExtra)
        {
            // The lock is static, so commands to every StorageCenter in the process wait for each
            // other, not just commands to the same host.
            lock (serializationLock)
            {

                // run our command
                RunCommandThread rct = new RunCommandThread(iSCCom, iTableName, iAttributes, iMethod, iCommandName, iSubType, iAsyncName, iExtra, iFilter, RetryCommands.Contains(iMethod));
                // Run blocks this thread until the worker finishes or its time runs out on each
                // attempt.
                rct.Run();
                // get our result
                XMLResult commandResult = rct.CommandResult;

                // return an empty result if we got nothing
                if (commandResult == null)
                {
                    // Reached only when no attempt finished, for example because every attempt
                    // timed out. The worker never set the StorageCenter's status in that case, so
                    // it is set here to 9999 and a message.
                    iSCCom.ErrorCode = 9999;
                    iSCCom.ErrorString = "Error getting command result, it was null";
                    commandResult = new XMLResult();
                    commandResult.ErrorCode = ErrorCode.ApplicationSpecific;
                    commandResult.ErrorMessage = "Error getting command results";
                }

                // The result is never null. Callers check its ErrorCode to tell success from
                // failure.
                return commandResult;
            }
        }

        /// <summary>
        /// Any non-null iAsyncName sends the command through AsyncXMLCom instead of the locked
        /// RunCommandThread path. A null name takes the synchronous path.
        /// </summary>
        public static XMLResult DoSubCommand(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes,
                                               string iMethod, string iCommandName, string iSubType, string iAsyncName, List<XMLFilter> iFilter,
                                               string iExtra)
        {
            if (iAsyncName != null)
            {
                // AsyncXMLCom receives every argument unchanged, including the filter list and the
                // extra XML.
                return new AsyncXMLCom().DoAsyncCommand(iSCCom, iTableName, iAttributes, iMethod, iCommandName, iSubType, iAsyncName, iFilter, iExtra);
            }
            else
            {
                // Here iAsyncName is always null, so DoSubCommandFinal uses the synchronous
                // RetrieveCmdData.
                return DoSubCommandFinal(iSCCom, iTableName, iAttributes, iMethod, iCommandName, iSubType, iAsyncName, iFilter, iExtra);
            }
        }

        /// <summary>
        /// Overload without a filter or extra XML. It still goes through the async check in the
        /// full DoSubCommand.
        /// </summary>
        public static XMLResult DoSubCommand(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes,
                                               string iMethod, string iCommandName, string iSubType, string iAsyncName)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, iMethod, iCommandName, iSubType, iAsyncName, null, null);
        }

        /// <summary>
        /// Always synchronous, because it passes a null async name.
        /// </summary>
        public static XMLResult DoSubCommand(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, 
                                               string iMethod, string iCommandName, string iSubType)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, iMethod, iCommandName, iSubType, null, null, null);
        }

        /// <summary>
        /// Same as DoSubCommand with a null subtype, so no SNAME_ element is produced.
        /// </summary>
        public static XMLResult DoCommand(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, 
                                          string iMethod, string iCommandName, string iAsyncName)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, iMethod, iCommandName, null, iAsyncName);
        }

        /// <summary>
        /// The plainest form: no subtype, no async name, no filter and no extra XML.
        /// </summary>
        public static XMLResult DoCommand(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, 
                                          string iMethod, string iCommandName)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, iMethod, iCommandName, null);
        }

        public static XMLResult CallSubCommand(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, 
                                               string iCommandName, string iSubCommand)
        {
            // The command name is built by adding "NAME_" in front, so passing "GET" sends
            // NAME_GET. The method is always null, so retries never apply on this path.
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, NAME_NAME + iCommandName, iSubCommand);
        }

        /// <summary>
        /// Sends the METHOD_METHOD command with iMethod as the method name and iSubCommand as the
        /// subtype. This is the only family of helpers where iMethod is set.
        /// </summary>
        public static XMLResult CallSubMethod(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, 
                                                   string iMethod, string iSubCommand)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, iMethod, METHOD_METHOD, iSubCommand);
        }

        /// <summary>
        /// Like the overload above, but a non-null iAsyncName routes the call through AsyncXMLCom.
        /// </summary>
        public static XMLResult CallSubMethod(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes,
                                              string iMethod, string iSubCommand, string iAsyncName)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, iMethod, METHOD_METHOD, iSubCommand, iAsyncName);
        }

        /// <summary>
        /// Runs a named method on a table with no subtype.
        /// </summary>
        public static XMLResult CallMethod(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, 
                                                string iMethod)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, iMethod, METHOD_METHOD);
        }

        /// <summary>
        /// A non-null iAsyncName makes this asynchronous. A null one gives the same behaviour as
        /// CallMethod above.
        /// </summary>
        public static XMLResult CallMethod(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes,
                                                string iMethod, string iAsyncName)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, iMethod, METHOD_METHOD, iAsyncName);
        }

        public static XMLResult CallMethodAsync(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes,
                                                string iMethod)
        {
            // The method name is also used as the async name. Since it is non-null, the call
            // always takes the AsyncXMLCom path.
            return DoCommand(iSCCom, iTableName, iAttributes, iMethod, METHOD_METHOD, iMethod);
        }

        /// <summary>
        /// Deletes the rows matched by the attributes. The method is null, so DoSubCommandFinal
        /// does not retry even though METHOD_DELETE is a command name listed in RetryCommands.
        /// </summary>
        public static XMLResult DeleteObject(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_DELETE);
        }

        /// <summary>
        /// Same as the delete above, with an SNAME_ subtype added.
        /// </summary>
        public static XMLResult DeleteObject(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes, string iSubType)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_DELETE, iSubType);
        }

        /// <summary>
        /// A non-null iAsyncName sends the delete through AsyncXMLCom.
        /// </summary>
        public static XMLResult DeleteObjectAsync(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes,
                                                  string iAsyncName)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_DELETE, iAsyncName);
        }

        /// <summary>
        /// Sends the attributes, which must include whatever identifies the row, with the
        /// METHOD_MODIFY command.
        /// </summary>
        public static XMLResult ModifyObject(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_MODIFY);
        }

        /// <summary>
        /// The modify variant with a subtype. The name iSubCommand is used here for what the type
        /// string calls the subtype.
        /// </summary>
        public static XMLResult ModifyObject(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes, string iSubCommand)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_MODIFY, iSubCommand);
        }

        /// <summary>
        /// A non-null iAsyncName routes the modify through AsyncXMLCom.
        /// </summary>
        public static XMLResult ModifyObjectAsync(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes, string iAsyncName)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_MODIFY, iAsyncName);
        }

        /// <summary>
        /// Subtype and async variant of the modify.
        /// </summary>
        public static XMLResult ModifyObjectAsync(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes, 
                                                  string iSubCommand, string iAsyncName)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_MODIFY, iSubCommand, iAsyncName);
        }

        /// <summary>
        /// Builds a two-entry attribute set: the value to change and the row index. For example,
        /// index name "Index", index 12, attribute "Name" and value "vol1" give
        /// {"Name":"vol1","Index":"12"}.
        /// </summary>
        public static XMLResult ModifySingleAttribute(StorageCenter iSCCom, string iTableName, string iIndexName, int iIndex, 
                                                      string iAttribute, string iValue)
        {
            // Dictionary.Add throws ArgumentException if iAttribute and iIndexName are the same
            // string, so an attribute cannot share the index's name.
            Dictionary<string, string>  attributes = new Dictionary<string, string>();
            attributes.Add(iAttribute, iValue);
            // The integer index is turned into text with Convert.ToString before it is sent.
            attributes.Add(iIndexName, Convert.ToString(iIndex));
            return DoCommand(iSCCom, iTableName, attributes, null, METHOD_MODIFY);
        }

        public static XMLResult ModifySingleAttribute(StorageCenter iSCCom, string iTableName, int iIndex, 
                                                      string iAttribute, string iValue)
        {
            // Uses "Index" as the index attribute name.
            return ModifySingleAttribute(iSCCom, iTableName, "Index", iIndex, iAttribute, iValue);
        }

        /// <summary>
        /// Creates an object under a subtype. Note that the subtype comes before the attributes in
        /// this signature, unlike most of the other helpers.
        /// </summary>
        public static XMLResult CreateObject(StorageCenter iSCCom, string iTableName, string iSubType, Dictionary<string, string>  iAttributes)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_CREATE, iSubType);
        }

        /// <summary>
        /// Creates an object in the table with no subtype.
        /// </summary>
        public static XMLResult CreateObject(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_CREATE);
        }

        /// <summary>
        /// A non-null iAsyncName routes the create through AsyncXMLCom.
        /// </summary>
        public static XMLResult CreateObjectAsync(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes,
                                                  string iAsyncName)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_CREATE, iAsyncName);
        }

        /// <summary>
        /// Reads rows matching the attributes under a subtype, through the async path when
        /// iAsyncName is not null.
        /// </summary>
        public static XMLResult GetAsync(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes,
                                         string iSubCommand, string iAsyncName)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_GET, iSubCommand, iAsyncName);
        }

        /// <summary>
        /// The async read without a subtype.
        /// </summary>
        public static XMLResult GetAsync(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, string iAsyncName)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_GET, iAsyncName);
        }

        /// <summary>
        /// A synchronous read of rows matching the attributes under a subtype.
        /// </summary>
        public static XMLResult Get(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, string iSubCommand)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_GET, iSubCommand);
        }

        /// <summary>
        /// A synchronous read with no subtype. Passing null attributes sends an empty body.
        /// </summary>
        public static XMLResult Get(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_GET);
        }

        public static XMLResult WhoAmI(StorageCenter iSCCom)
        {
            // Sends METHOD_WHOAMI against the USER table with no attributes.
            return DoCommand(iSCCom, TYPE_USER, null, null, METHOD_WHOAMI);
        }

        /// <summary>
        /// Requests the bulk index list for a table, through the async path when iAsyncName is not
        /// null.
        /// </summary>
        public static XMLResult GetBulkIndexesAsync(StorageCenter iSCCom, string iTableName, string iAsyncName)
        {
            return DoCommand(iSCCom, iTableName, null, null, METHOD_GETBULKINDEX, iAsyncName);
        }

        /// <summary>
        /// The synchronous index list with no attributes and no subtype.
        /// </summary>
        public static XMLResult GetBulkIndexes(StorageCenter iSCCom, string iTableName)
        {
            return DoCommand(iSCCom, iTableName, null, null, METHOD_GETBULKINDEX);
        }

        /// <summary>
        /// The index list narrowed by attributes and a subtype.
        /// </summary>
        public static XMLResult GetBulkIndexes(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes, string iSubCommand)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_GETBULKINDEX, iSubCommand);
        }

        /// <summary>
        /// Requests every row of a subtype, through the async path when iAsyncName is not null.
        /// </summary>
        public static XMLResult GetBulkAsync(StorageCenter iSCCom, string iTableName, string iSubCommand, string iAsyncName)
        {
            return DoSubCommand(iSCCom, iTableName, null, null, METHOD_GETBULK, iSubCommand, iAsyncName);
        }

        /// <summary>
        /// Requests every row of the table with no subtype.
        /// </summary>
        public static XMLResult GetBulkAsync(StorageCenter iSCCom, string iTableName, string iAsyncName)
        {
            return DoCommand(iSCCom, iTableName, null, null, METHOD_GETBULK, iAsyncName);
        }

        /// <summary>
        /// Does exactly the same as GetBulkWithFilter with the same arguments. The filter list is
        /// passed to XMLCmd unchanged.
        /// </summary>
        public static XMLResult GetBulkWithRegexFilter(StorageCenter iSCCom, string iTableName, Dictionary<string, string>  iAttributes,
                                            string iSubCommand, string iAsyncName, List<XMLFilter> iFilter)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_GETBULK, iSubCommand, iAsyncName, iFilter, null);
        }

        /// <summary>
        /// A bulk read with attributes, a subtype and filters. A non-null iAsyncName routes it
        /// through AsyncXMLCom.
        /// </summary>
        public static XMLResult GetBulkWithFilter(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes,
                                            string iSubCommand, string iAsyncName, List<XMLFilter> iFilter)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_GETBULK, iSubCommand, iAsyncName, iFilter, null);
        }

        /// <summary>
        /// Same as the overload above without attributes, so the command body is empty.
        /// </summary>
        public static XMLResult GetBulkWithFilter(StorageCenter iSCCom, string iTableName,
                                            string iSubCommand, string iAsyncName, List<XMLFilter> iFilter)
        {
            return DoSubCommand(iSCCom, iTableName, null, null, METHOD_GETBULK, iSubCommand, iAsyncName, iFilter, null);
        }

        /// <summary>
        /// The only helper that passes extraXML, which XMLCmd receives alongside the attribute
        /// body.
        /// </summary>
        public static XMLResult GetBulkWithFilterAndExtraXML(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes,
                                            string iSubCommand, string iAsyncName, List<XMLFilter> iFilter, string iExtraXML)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_GETBULK, iSubCommand, iAsyncName, iFilter, iExtraXML);
        }

        /// <summary>
        /// A synchronous bulk read with attributes and a subtype.
        /// </summary>
        public static XMLResult GetBulk(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes, string iSubCommand)
        {
            return DoSubCommand(iSCCom, iTableName, iAttributes, null, METHOD_GETBULK, iSubCommand);
        }

        /// <summary>
        /// A synchronous bulk read of a subtype with no attributes.
        /// </summary>
        public static XMLResult GetBulk(StorageCenter iSCCom, string iTableName, string iSubCommand)
        {
            return DoSubCommand(iSCCom, iTableName, null, null, METHOD_GETBULK, iSubCommand);
        }

        /// <summary>
        /// A synchronous bulk read of the whole table, narrowed by the attributes.
        /// </summary>
        public static XMLResult GetBulk(StorageCenter iSCCom, string iTableName, Dictionary<string, string> iAttributes)
        {
            return DoCommand(iSCCom, iTableName, iAttributes, null, METHOD_GETBULK);
        }

        /// <summary>
        /// A synchronous bulk read of the whole table with no attributes, subtype or filter.
        /// </summary>
        public static XMLResult GetBulk(StorageCenter iSCCom, string iTableName)
        {
            return DoCommand(iSCCom, iTableName, null, null, METHOD_GETBULK);
        }

        public static XMLResult TableDirectGetBulkWithFilter(StorageCenter iSCCom, string iSubsystem,
                                                 string iTable, string iAsyncName, List<XMLFilter> iFilter)
        {
            // Reads a named table inside a subsystem through TYPE_TBLDIRECT. For example,
            // SUBSYSTEM_RAID with TABLE_Scrub sends "<Subsystem>RAID</Subsystem>" and
            // "<Tablename>Scrub</Tablename>" under "TYPE_TBLDIRECT".
            Dictionary<string, string>  attributes = new Dictionary<string, string>();
            attributes.Add("Subsystem", iSubsystem);
            attributes.Add("Tablename", iTable);
            return DoSubCommand(iSCCom, TYPE_TBLDIRECT, attributes, null, METHOD_GETBULK, null, iAsyncName, iFilter, null);
        }

        public static XMLResult TableDirectGetBulkAsync(StorageCenter iSCCom, string iSubsystem,
                                                 string iTable, string iAsyncName)
        {
            // Same direct-table attributes without a filter. A non-null iAsyncName routes the read
            // through AsyncXMLCom.
            Dictionary<string, string>  attributes = new Dictionary<string, string>();
            attributes.Add("Subsystem", iSubsystem);
            attributes.Add("Tablename", iTable);
            return DoSubCommand(iSCCom, TYPE_TBLDIRECT, attributes, null, METHOD_GETBULK, null, iAsyncName, null, null);
        }

        public static XMLResult TableDirectGetBulk(StorageCenter iSCCom, string iSubsystem, string iTable)
        {
            // The synchronous direct-table read, with no filter and no subtype.
            Dictionary<string, string>  attributes = new Dictionary<string, string>();
            attributes.Add("Subsystem", iSubsystem);
            attributes.Add("Tablename", iTable);
            return DoSubCommand(iSCCom, TYPE_TBLDIRECT, attributes, null, METHOD_GETBULK, null, null, null, null);
        }

        public static XMLResult GetVTable(StorageCenter iSCCom, string iTableType)
        {
            // Sends METHOD_VTABLE for the given table type, with no attributes.
            return DoCommand(iSCCom, iTableType, null, null, METHOD_VTABLE);
        }

        public static XMLResult GetVTable(StorageCenter iSCCom, string iTableName, string iSubType)
        {
            // The VTABLE request with a subtype added.
            return DoSubCommand(iSCCom, iTableName, null, null, METHOD_VTABLE, iSubType);
        }

        /// <summary>
        /// The method names whose commands may be retried. DoSubCommandFinal checks iMethod against
        /// this list with Contains, which is an exact, case-sensitive string match.
        /// </summary>
        static List<string> RetryCommands = new List<string>();
        /// <summary>
        /// Runs once, before the class is first used. It fills RetryCommands with 14 read, count,
        /// reset, delete and modify names. Create, method, open, close, shutdown, restart and send
        /// are not in the list, so they are never retried.
        /// </summary>
        static NorvaNorFactory()
        {
            RetryCommands.Add(METHOD_GET);
            RetryCommands.Add(METHOD_GETBULK);
            RetryCommands.Add(METHOD_DELETE);
            RetryCommands.Add(METHOD_MODIFY);
            RetryCommands.Add(METHOD_GET2);
            RetryCommands.Add(METHOD_GETCNT);
            RetryCommands.Add(METHOD_GETBULKCNT);
            RetryCommands.Add(METHOD_GETBULKRESET);
            RetryCommands.Add(METHOD_RESETLOG);
            RetryCommands.Add(METHOD_COUNT);
            RetryCommands.Add(METHOD_VTABLE);
            RetryCommands.Add(METHOD_ATABLE);
            RetryCommands.Add(METHOD_SCHEMA);
            RetryCommands.Add(METHOD_GETBULKINDEX);
            // Drops the list's spare capacity, since nothing is added after this point.
            RetryCommands.TrimExcess();
        }
    }
}
