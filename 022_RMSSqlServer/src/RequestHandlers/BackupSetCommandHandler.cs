/*
 * Handles backup-set commands for SQL Server databases. Each action name from a request is mapped
 * to an operation inherited from the base backup-set handler. When a backup set is filled in, each
 * requested component string is resolved against the SQL Server instances and databases that
 * SqlServerInfo.InitSqlInfo reports. Each string must match exactly one database. Filtering on the
 * Components node is narrowed to a match against any one of the pipe-separated entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;
using RMSSqlServer.SqlObjects;
using ReplayManagerRequestor.RequestHandlers;

namespace RMSSqlServer.RequestHandlers
{
    class BackupSetCommandHandler : BackupSetBaseCommandHandler
    {
        public BackupSetCommandHandler(XmlDocument request) 
            : base(request)
        {
            // Binds the handler to the plugin singleton, so base-class operations run against the
            // shared SQL Server plugin state.
            @extension = RMSSqlServerPlugin.instance;
        }

        /// <summary>
        /// Implements the base class method to process each command request string
        /// </summary>
        public override string ProcessRequestInternal(string action)
        {
            string rc = string.Empty;

            // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name. A
            // numeric string such as "3" parses to DELETE, and a number with no matching case
            // leaves rc empty.
            BackupSetCommandEnum cmdEnum = (BackupSetCommandEnum)Enum.Parse(typeof(BackupSetCommandEnum), action);

            switch (cmdEnum)
            {
                case BackupSetCommandEnum.GET:
                    rc = this.Get();
                    break;

                case BackupSetCommandEnum.GETBULK:
                    rc = this.GetBulk();
                    break;

                case BackupSetCommandEnum.CREATE:
                    rc = this.Create();
                    break;

                case BackupSetCommandEnum.DELETE:
                    rc = this.Delete();
                    break;

                case BackupSetCommandEnum.SET:
                    rc = this.Set();
                    break;

                case BackupSetCommandEnum.RUN:
                    rc = this.SubmitBackup();
                    break;

                case BackupSetCommandEnum.SUSPEND:
                    rc = this.SuspendSchedule();
                    break;

                case BackupSetCommandEnum.RESUME:
                    rc = this.ResumeSchedule();
                    break;
                case BackupSetCommandEnum.REMOVESCHEDULE:
                    rc = this.RemoveSchedule();
                    break;
                case BackupSetCommandEnum.SETSCHEDULE:
                    rc = this.SetSchedule();
                    break;
            }

            return rc;
        }

        protected override Type GetActionEnumType()
        {
            return typeof(BackupSetCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "BACKUPSET";
        }

        protected override void FillInSelectedComponents(BackupSet backupSet, string[] components, bool isCopy)
        {
            // The instance inventory is loaded before the isCopy check, so it is queried even when
            // the method then throws.
            List<SqlServerInfo> sqlItems = SqlServerInfo.InitSqlInfo();
            if (isCopy)
            {
                throw new Exception(string.Format("Component Info Missing: isCopy set to true"));
            }
            else
            {
                foreach (string src in components)
                {
                    if (!string.IsNullOrEmpty(src))
                    {
                        BackupSetComponentInfo comp = null;

                        string dbName = string.Empty;
                        string alias = string.Empty;
                        string hostname = string.Empty;
                        string instanceName = string.Empty;

                        // Every database of every instance is tested, not just the first hit, so
                        // that a second match can be reported as ambiguous.
                        foreach (SqlServerInfo ssInfo in sqlItems)
                        {
                            foreach (SqlDatabaseInfo dbInfo in ssInfo.Databases)
                            {
                                // For "HOST\SQLEXPRESS" the tokens are "HOST" and "SQLEXPRESS".
                                // For a default instance "HOST" there is one token, so hostname
                                // and instanceName are the same string.
                                string[] serverTokens = ssInfo.Name.Split(new char[] { '\\' });

                                alias = string.Empty;
                                if (serverTokens.Length > 1)
                                {
                                    // Alias is only assigned when a backslash is present.
                                    alias = serverTokens[1];
                                }
                                hostname = serverTokens[0];
                                instanceName = ssInfo.Name;

                                dbName = dbInfo.Name;

                                // Matches are case-insensitive. For instance "HOST\SQLEXPRESS" and
                                // database "Sales", the strings "Sales", "HOST\SQLEXPRESS\Sales"
                                // and "SQLEXPRESS\Sales" match, but "HOST\Sales" does not, because
                                // host\db is only tried when there is no alias. For instance
                                // "HOST", both "Sales" and "HOST\Sales" match.
                                if (string.Equals(dbName, src, StringComparison.InvariantCultureIgnoreCase) ||
                                    string.Equals(string.Format(@"{0}\{1}", instanceName, dbName), src, StringComparison.InvariantCultureIgnoreCase) ||
                                    ((string.IsNullOrEmpty(alias) && string.Equals(string.Format(@"{0}\{1}", hostname, dbName), src, StringComparison.InvariantCultureIgnoreCase)) ||
                                     string.Equals(string.Format(@"{0}\{1}", alias, dbName), src, StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    // A second match for the same string means the name exists on
                                    // more than one instance, for example a bare "Sales" present
                                    // on two instances. The whole fill is aborted instead of
                                    // picking one.
                                    if (comp != null)
                                    {
                                        throw new Exception(string.Format("Database name: [{0}] is ambigious.  Please ensure that no other instances on the server has the same database name.", dbInfo.Name));
                                    }
                                    comp = new BackupSetComponentInfo
                                    {
                                        Name = dbName,
                                        DisplayName = dbName,
                                        ServerInstance = instanceName
                                    };
                                    Logger.WriteLog("Found Match: Database: [{0}] Component[{1}]", dbName, src);
                                }
                            }
                        }

                        // Empty strings in components are skipped silently, but any other string
                        // with no match aborts with an exception. Components already added before
                        // that point stay in SelectedComponents.
                        if (comp != null)
                        {
                            backupSet.SelectedComponents.Add(comp);
                        }
                        else
                        {
                            throw new Exception(string.Format("SQL Database '{0}' was not found.", src));
                        }
                    }
                }
            }
        }

        protected override bool CheckFilter(XmlNode node)
        {
            // Only the Components node gets special handling; every other node uses the base
            // filter.
            if (string.Compare(node.Name, "Components", true) != 0)
            {
                return base.CheckFilter(node);
            }
            else
            {
                // With no COMPONENTS filter key, the node passes. Otherwise the filter value must
                // equal one entry of the pipe-separated text. For example, filter "sales" matches
                // "HR|Sales" but not "HR|SalesArchive".
                if (filter.ContainsKey(node.Name.ToUpper()))
                {
                    string[] components = node.InnerText.Split('|');
                    bool isMatch = false;
                    foreach (string comp in components)
                    {
                        if (string.Compare(filter[node.Name.ToUpper()], comp, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            isMatch = true;
                            break;
                        }
                    }
                    if (isMatch == false)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
