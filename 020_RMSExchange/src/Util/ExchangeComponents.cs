using System.Collections.Generic;

namespace RMSExchange.Util
{
    #region Exchange Components
    /// <summary>
    /// Base class for the various components in an Exchange installation.
    /// All derived classes will hold basic information about the component
    /// from Exchange.
    /// </summary>
    public abstract class ExchangeComponent
    {
        /// <summary>
        /// Every string field starts empty rather than null, so callers can format or compare paths
        /// without null checks until a setter stores null.
        /// </summary>
        protected string name = string.Empty;
        protected string nameTag = string.Empty;
        /// <summary>
        /// The LCR and CCR flags start false. Only a caller that reads the server configuration
        /// sets them.
        /// </summary>
        protected bool lcrSet = false;
        protected bool ccrSet = false;

        protected string logFilePrefix = string.Empty;
        protected string logFilePath = string.Empty;
        protected string logFileMount = string.Empty;
        protected string logFileMountVolumeSN = string.Empty;

        /// <summary>
        /// Gets the friendly name of this component type
        /// </summary>
        public abstract string ComponentTypeName { get; }

        /// <summary>
        /// Gets or sets the display name of this component, usually based by the NameTag
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }


        /// <summary>
        /// Gets the search tag in Exchange for this component.
        /// </summary>
        public string NameTag
        {
            get
            {
                return this.nameTag;
            }
        }

        /// <summary>
        /// This flag alone does not pick the LCR paths during verification. The verification
        /// builder also requires its own LCR switch to be on.
        /// </summary>
        public bool IsLCRSet
        {
            get { return this.lcrSet; }
            set { this.lcrSet = value; }
        }

        public string CopyStatus
        {
            get;
            set;
        }

        public bool CcrEnabled
        {
            get { return this.ccrSet; }
            set { this.ccrSet = value; }
        }

        public string LogFilePrefix
        {
            get { return this.logFilePrefix; }
            set { this.logFilePrefix = value; }
        }

        public string LogFilePath
        {
            get { return this.logFilePath; }
            set { this.logFilePath = value; }
        }

        public string LogFileMount
        {
            get { return this.logFileMount; }
            set { this.logFileMount = value; }
        }

        /// <summary>
        /// The volume serial number is kept alongside the mount so the log volume can be matched
        /// even if its mount point changes.
        /// </summary>
        public string LogFileMountVolumeSN
        {
            get { return this.logFileMountVolumeSN; }
            set { this.logFileMountVolumeSN = value; }
        }
    }


    /// <summary>
    /// Represents an Exchange storage group.  This component holds information about the
    /// storage group -- path to files, Exchange path, and list of mailbox and public 
    /// store objects.  This object can work for Exchange 2007, 2010, and 2013.
    /// </summary>
    public class ExchStorageGroupInfo : ExchangeComponent
    {
        string exchDNname = "";
        string systemFilePath = "";
        string lcrLogFilePath = "";
        string lcrSystemFilePath = "";

        /// <summary>
        /// The lists are readonly and created once. Callers add to the returned instance, and the
        /// reference never becomes null.
        /// </summary>
        readonly List<MailboxStore> mailBoxList = new List<MailboxStore>();
        readonly List<MailboxStore> publicBoxList = new List<MailboxStore>();

        string systemFileMount = "";
        string systemFileMountVolumeSN = "";
        string lcrLogFileMount = "";
        string lcrLogFileMountVolumeSN = "";
        string lcrSystemFileMount = "";
        string lcrSystemFileMountVolumeSN = "";

        /// <summary>
        /// CTOR - Intialize the component from Exchange.
        /// </summary>
        /// <param name="nameTagIn">Please set the component retrieved from Exchange</param>
        public ExchStorageGroupInfo(string nameTagIn)
        {
            // The name tag can only be set here, because NameTag has no setter. Name is separate
            // and starts empty until a caller assigns it.
            this.nameTag = nameTagIn;
        }

        /// <summary>
        /// Gets or sets the Active Directory DN for this storage group
        /// </summary>
        public string ExchDNName
        {
            get { return this.exchDNname; }
            set { this.exchDNname = value; }
        }

        /// <summary>
        /// Gets or sets the path to the system files for this storage group
        /// </summary>
        public string SystemFilePath
        {
            get { return this.systemFilePath; }
            set { this.systemFilePath = value; }
        }


        /// <summary>
        /// Gets or sets the path to the system files for this storage group
        /// </summary>
        public string SystemFileMount
        {
            get { return this.systemFileMount; }
            set { this.systemFileMount = value; }
        }

        public string SystemFileMountVolumeSN
        {
            get { return this.systemFileMountVolumeSN; }
            set { this.systemFileMountVolumeSN = value; }
        }

        /// <summary>
        /// Gets or sets the path to the log files for this storage group if
        /// LCR is setup and enabled.
        /// </summary>
        public string LcrLogFilePath
        {
            get { return this.lcrLogFilePath; }
            set { this.lcrLogFilePath = value; }
        }

        /// <summary>
        /// Gets or sets the path to the system files for a storage group if 
        /// LCR is setup and enabled.
        /// </summary>
        public string LcrSystemFilePath
        {
            get { return this.lcrSystemFilePath; }
            set { this.lcrSystemFilePath = value; }
        }

        /// <summary>
        /// Gets or sets the path to the log files for this storage group if
        /// LCR is setup and enabled.
        /// </summary>
        public string LcrLogFileMount
        {
            get { return this.lcrLogFileMount; }
            set { this.lcrLogFileMount = value; }
        }

        /// <summary>
        /// Gets or sets the path to the log files for this storage group if
        /// LCR is setup and enabled.
        /// </summary>
        public string LcrLogFileMountVolumeSN
        {
            get { return this.lcrLogFileMountVolumeSN; }
            set { this.lcrLogFileMountVolumeSN = value; }
        }

        /// <summary>
        /// Gets or sets the path to the system files for a storage group if 
        /// LCR is setup and enabled.
        /// </summary>
        public string LcrSystemFileMount
        {
            get { return this.lcrSystemFileMount; }
            set { this.lcrSystemFileMount = value; }
        }

        public string LcrSystemFileMountVolumeSN
        {
            get { return this.lcrSystemFileMountVolumeSN; }
            set { this.lcrSystemFileMountVolumeSN = value; }
        }

        /// <summary>
        /// Gets the contained MailboxStores that this storage group contains.
        /// This is a list of databases for Exchange 2007.
        /// </summary>
        public List<MailboxStore> MailboxStoreList
        {
            get
            {
                // This returns the live list, not a copy, so changes a caller makes show up in
                // this storage group.
                return this.mailBoxList;
            }
        }

        /// <summary>
        /// Gets the contained public store folders that this storage group contains.
        /// This is not relevant to Exchange 2010.
        /// </summary>
        public List<MailboxStore> PublicStoreList
        {
            get
            {
                return this.publicBoxList;
            }
        }


        /// <summary>
        /// Gets the type of this component as a string
        /// </summary>
        public override string ComponentTypeName
        {
            get
            {
                return "Storage Group";
            }
        }
    }


    /// <summary>
    /// Represents an Exchange database (or mailbox but named 'store' due to Exchange 2007
    /// terminology).  It holds information such as path to database files, the name, the
    /// Exchange path, and if this store is mounted.
    /// </summary>
    public class MailboxStore : ExchangeComponent
    {
        #region Member Variables
        /// <summary>
        /// This is false by default, so a store is treated as unmounted unless a caller records
        /// otherwise.
        /// </summary>
        private bool mountStatus = false;
        private bool isDagCopy = false;

        private string dbPath = string.Empty;
        private string lcrdbPath = string.Empty;
        private string slvPath = string.Empty;

        private string dbMount = string.Empty;
        private string dbMountVolumeSN = string.Empty;
        private string lcrdbMount = string.Empty;
        private string lcrdbMountVolumeSN = string.Empty;
        private string slvMount = string.Empty;
        private string slvMountVolumeSN = string.Empty;

        string exchDNname = string.Empty;
        #endregion Member Variables

        /// <summary>
        /// CTOR - Initialize the name of this store.  The AD DN is derived from this.
        /// </summary>
        /// <param name="nameTagIn">Name tag of a mailbox store or public folder store found on Exchange</param>
        public MailboxStore(string nameTagIn)
        {
            // As with storage groups, the tag is fixed at construction and Name must be set on its
            // own.
            this.nameTag = nameTagIn;
        }

        /// <summary>
        /// Gets or sets the AD distinguished name for this mailbox store
        /// </summary>
        public string ExchDNName
        {
            get { return this.exchDNname; }
            set { this.exchDNname = value; }
        }

        /// <summary>
        /// Gets or sets the path to the database file(s) for this store.  This can
        /// include the .stm files but those are not named.
        /// </summary>
        public string DBPath
        {
            get { return this.dbPath; }
            set { this.dbPath = value; }
        }

        /// <summary>
        /// Gets or sets the path to the database file if LCR is set and enabled.
        /// </summary>
        public string LcrDBPath
        {
            get { return this.lcrdbPath; }
            set { this.lcrdbPath = value; }
        }

        /// <summary>
        /// Gets or sets the path to the database file if EDS is set and enabled.
        /// </summary>
        public string SLVPath
        {
            get { return this.slvPath; }
            set { this.slvPath = value; }
        }


        public string DBMount
        {
            get { return this.dbMount; }
            set { this.dbMount = value; }
        }

        public string DBMountVolumeSN
        {
            get { return this.dbMountVolumeSN; }
            set { this.dbMountVolumeSN = value; }
        }

        public string LcrDBMount
        {
            get { return this.lcrdbMount; }
            set { this.lcrdbMount = value; }
        }

        public string LcrDBMountVolumeSN
        {
            get { return this.lcrdbMountVolumeSN; }
            set { this.lcrdbMountVolumeSN = value; }
        }

        public string SLVMount
        {
            get { return this.slvMount; }
            set { this.slvMount = value; }
        }

        public string SLVMountVolumeSN
        {
            get { return this.slvMountVolumeSN; }
            set { this.slvMountVolumeSN = value; }
        }


        /// <summary>
        /// Gets or sets a value representing if this store is mounted
        /// </summary>
        public bool MountStatus
        {
            get { return this.mountStatus; }
            set { this.mountStatus = value; }
        }


        /// <summary>
        /// Gets the type of this component as a string.
        /// </summary>
        public override string ComponentTypeName
        {
            get
            {
                return "Database";
            }
        }


        /// <summary>
        /// If this object is a Datbase Copy (Exchange 2010) then this this true, otherwise false.
        /// </summary>
        public bool IsDatabaseCopy
        {
            get { return this.isDagCopy; }
            set { this.isDagCopy = value; }
        }
    }
    #endregion Exchange Components


    /// <summary>
    /// Defines the type to allow collections of ExchangeComponents
    /// to be sorted in Replay Manager
    /// </summary>
    public class ExchangeComponentSorter : System.Collections.Generic.IComparer<ExchangeComponent>
    {
        /// <summary>
        /// Compares two exchange components.
        /// </summary>
        /// <param name="x">the component to compare to the other component</param>
        /// <param name="y">the component to comapre to the current component</param>
        /// <returns>a value indicating if component x is greater or equal to component y</returns>
        public int Compare(ExchangeComponent x, ExchangeComponent y)
        {
            // string.Compare orders by the current culture, and a null Name sorts before any
            // non-null name rather than throwing. A null component passed in as x or y throws
            // here.
            return string.Compare(x.Name, y.Name);
        }
    }

    /// <summary>
    /// Defines the type to allow collections of StorageGroups to be sorted alphabetically.
    /// </summary>
    public class StorageGroupSorter : ExchangeComponentSorter, System.Collections.Generic.IComparer<ExchStorageGroupInfo>
    {
        /// <summary>
        /// Compares two ExchStorageGroupInfo objects.
        /// </summary>
        /// <param name="x">the object to compare to the other object</param>
        /// <param name="y">the object to comapre to the current object</param>
        /// <returns>a value indicating if object x is greater or equal to object y</returns>
        public new int Compare(ExchStorageGroupInfo x, ExchStorageGroupInfo y)
        {
            // This only widens the accepted type. The ordering is exactly the base Name
            // comparison, so storage groups and databases with equal names compare as equal.
            return base.Compare(x, y);
        }
    }

    /// <summary>
    /// Defines the type to allow collections of MailboxStore objects to be sorted.
    /// </summary>
    public class MailboxSorter : ExchangeComponentSorter, System.Collections.Generic.IComparer<MailboxStore>
    {
        /// <summary>
        /// Compares two MailboxStore objects.
        /// </summary>
        /// <param name="x">the object to compare to the other object</param>
        /// <param name="y">the object to comapre to the current object</param>
        /// <returns>a value indicating if object x is greater or equal to object y</returns>
        public new int Compare(MailboxStore x, MailboxStore y)
        {
            // This defers to the base Name comparison, so MailboxStore lists sort the same way as
            // any other ExchangeComponent list.
            return base.Compare(x, y);
        }
    }
}
