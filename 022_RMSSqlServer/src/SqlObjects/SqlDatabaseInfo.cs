/*
 * Holds a read-only description of one SQL Server database: its name, its file groups, log files
 * and full-text catalogs, and whether it is in an availability group. Everything is set once by
 * the constructor.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Principal;

namespace RMSSqlServer.SqlObjects
{
    public class SqlDatabaseInfo 
    {
        private string name;

        private bool inAvailabilityGroup;
        private List<SqlFileGroup> fileGroups = new List<SqlFileGroup>(0);
        private List<SqlLogFile> logFiles = new List<SqlLogFile>(0);
        private List<SqlFullTextCatalog> fullTextCatalogs = new List<SqlFullTextCatalog>(0);

        /// <summary>
        /// The given lists replace the empty initial ones and are kept as passed, so a null
        /// argument surfaces as a null property and later changes to a list show through here.
        /// </summary>
        public SqlDatabaseInfo(string dbName, List<SqlFileGroup> sqlFileGroups, List<SqlLogFile> sqlLogFiles, List<SqlFullTextCatalog> catalogs, bool isInAvailabilityGroup = false)
        {
            name = dbName;
            fileGroups = sqlFileGroups;
            logFiles = sqlLogFiles;
            fullTextCatalogs = catalogs;
            inAvailabilityGroup = isInAvailabilityGroup;
        }

        public string Name
        {
            get { return name; }
        }
        public string NameTag { get { return "Database"; } }
        public List<SqlFileGroup> FileGroups
        {
            get { return fileGroups; }
        }
        public List<SqlLogFile> LogFiles
        {
            get { return logFiles; }
        }
        public List<SqlFullTextCatalog> FullTextCatalogs
        {
            get { return fullTextCatalogs; }
        }

        public bool InAvailabilityGroup
        {
            get { return inAvailabilityGroup; }
        }
    }
}
