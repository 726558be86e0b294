// Stand-in for SQL Server Management Objects (Microsoft.SqlServer.Smo): the Server object and the
// members 022_RMSSqlServer reads through it (version, cluster state, availability groups,
// databases with their file groups, data files, log files and full-text catalogs). A Server reads
// its instance from SqlServerStandIn.xml; an instance that is not there cannot be reached. Reaching
// one starts the SQL Server VSS writer (SqlWriter).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SqlServerStandIn;

namespace Microsoft.SqlServer.Management.Smo
{
    public class Server
    {
        private readonly XElement instance;

        /// <summary>
        /// Real SMO connects only when a property is first read, so its constructor does not fail
        /// on a bad name. This stub looks the instance up in SqlServerStandIn.xml here instead, and
        /// throws right away when the name reaches no instance on this machine.
        /// </summary>
        public Server(string name)
        {
            instance = SqlInstances.Find(name);
            if (instance == null)
                throw new InvalidOperationException(string.Format("Failed to connect to server {0}.", name));
            SqlWriter.Publish();
        }

        public Information Information
        {
            get { return new Information((string)instance.Attribute("Version")); }
        }

        public Version Version
        {
            get { return new Version((string)instance.Attribute("Version")); }
        }

        public bool IsClustered
        {
            // This is fixed at false, whatever the data file holds; real SMO asks the server for
            // its cluster state.
            get { return false; }
        }

        public string ComputerNamePhysicalNetBIOS
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// Each read builds new objects from the data file. Real SMO returns an
        /// AvailabilityGroupCollection rather than a List.
        /// </summary>
        public List<AvailabilityGroup> AvailabilityGroups
        {
            get { return instance.Elements("AvailabilityGroup").Select(g => new AvailabilityGroup(g)).ToList(); }
        }

        public List<Database> Databases
        {
            get { return instance.Elements("Database").Select(d => new Database(d)).ToList(); }
        }
    }

    public class Information
    {
        public Information(string versionString)
        {
            VersionString = versionString;
        }

        public string VersionString { get; private set; }
    }

    public class AvailabilityGroup
    {
        public AvailabilityGroup(XElement group)
        {
            Name = (string)group.Attribute("Name");
            AvailabilityDatabases = group.Elements("Database").Select(d => new AvailabilityDatabase((string)d.Attribute("Name"))).ToList();
        }

        public string Name { get; private set; }

        public List<AvailabilityDatabase> AvailabilityDatabases { get; private set; }
    }

    public class AvailabilityDatabase
    {
        public AvailabilityDatabase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Database
    {
        public Database(XElement database)
        {
            Name = (string)database.Attribute("Name");
            FileGroups = database.Elements("FileGroup").Select(g => new FileGroup(g)).ToList();
            LogFiles = database.Elements("LogFile").Select(f => new LogFile(f)).ToList();
            FullTextCatalogs = database.Elements("FullTextCatalog").Select(c => new FullTextCatalog(c)).ToList();
        }

        public string Name { get; private set; }

        public List<FileGroup> FileGroups { get; private set; }

        public List<LogFile> LogFiles { get; private set; }

        public List<FullTextCatalog> FullTextCatalogs { get; private set; }
    }

    public class FileGroup
    {
        public FileGroup(XElement group)
        {
            Name = (string)group.Attribute("Name");
            Files = group.Elements("File").Select(f => new DataFile(f)).ToList();
        }

        public string Name { get; private set; }

        public List<DataFile> Files { get; private set; }
    }

    public class DataFile
    {
        public DataFile(XElement file)
        {
            Name = (string)file.Attribute("Name");
            FileName = (string)file.Attribute("FileName");
        }

        public string Name { get; private set; }

        public string FileName { get; private set; }
    }

    public class LogFile
    {
        public LogFile(XElement file)
        {
            Name = (string)file.Attribute("Name");
            FileName = (string)file.Attribute("FileName");
        }

        public string Name { get; private set; }

        public string FileName { get; private set; }
    }

    public class FullTextCatalog
    {
        public FullTextCatalog(XElement catalog)
        {
            Name = (string)catalog.Attribute("Name");
            RootPath = (string)catalog.Attribute("RootPath");
        }

        public string Name { get; private set; }

        public string RootPath { get; private set; }
    }
}
