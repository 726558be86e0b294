/*
 * Serves the COMPONENTINFO GETBULK command, which lists every database on each local SQL Server
 * instance as XML. The listing runs as an asynchronous process, and the result is cached in static
 * fields shared by all handler instances under one lock. A rebuild happens on a forced refresh,
 * when the cache is empty, or when the cache has outlived three times the duration of the last
 * rebuild, capped at 30 minutes. Output is ordered by server name, with one COMPONENTINFO element
 * per database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;

using ReplayManagerCommon.Utils;
using RMSSqlServer.SqlObjects;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;
using ReplayManagerRequestor.Common;

namespace RMSSqlServer.RequestHandlers
{
    class ComponentCommandHandler : CommandHandler
    {
        /// <summary>
        /// Duration of the last full rebuild; it sets how long the cache stays valid.
        /// </summary>
        private static TimeSpan loadTime = new TimeSpan(0);
        /// <summary>
        /// Time of the last rebuild. It starts at DateTime(0), so the first call always rebuilds.
        /// </summary>
        private static DateTime lastQuery = new DateTime(0);
        /// <summary>
        /// The XML from the last rebuild. An empty value forces a rebuild even inside the cache
        /// window.
        /// </summary>
        private static string cachedResult = string.Empty;
        /// <summary>
        /// Guards the three cache fields. Every read and write of them in GetBulkInternal happens
        /// inside this lock.
        /// </summary>
        private static object cacheLock = new object();

        public ComponentCommandHandler(XmlDocument request)
            : base(request)
        {
            @extension = RMSSqlServerPlugin.instance;
        }

        /// <summary>
        /// Implements the base class method to process each command request string
        /// </summary>
        public override string ProcessRequestInternal(string action)
        {
            string rc = string.Empty;

            // Only the name "GETBULK" or a numeric equivalent parses. Anything else throws from
            // Enum.Parse.
            ComponentCommandEnum cmdEnum = (ComponentCommandEnum)Enum.Parse(typeof(ComponentCommandEnum), action);

            switch (cmdEnum)
            {
                case ComponentCommandEnum.GETBULK:
                    rc = this.GetBulk();
                    break;
            }

            return rc;
        }

        protected override Type GetActionEnumType()
        {
            return typeof(ComponentCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "COMPONENTINFO";
        }

        private string GetBulk()
        {
            bool isRefresh = false;
            // A missing or unparsable Refresh argument leaves isRefresh false, so the cache may be
            // reused.
            Dictionary<string, string> args = base.GetArguments();
            if (args.ContainsKey("Refresh"))
            {
                Boolean.TryParse(args["Refresh"], out isRefresh);
            }

            // GetBulkInternal is passed as the work delegate, and isRefresh is forwarded to it as
            // forceRefresh.
            ComponentQueryProcess proc = new ComponentQueryProcess(3, isRefresh, GetBulkInternal, "SqlServer", false);

            AsyncCommandProcessor process = AsyncCommandProcessor.GetInstance();

            StringBuilder rc = new StringBuilder();

            // The reply is whatever SubmitNewProcess returns, followed by a Success element. The
            // inventory XML itself is written into the process's StringBuilder by GetBulkInternal.
            rc.Append(process.SubmitNewProcess(proc));
            rc.Append(@"<Success>1</Success>");

            return rc.ToString();
        }

        private void GetBulkInternal(bool forceRefresh, StringBuilder result, ServiceProgressReporter progressReporter)
        {
            progressReporter.IncrementProgress();

            progressReporter.ProgressText = "Collecting SQL Server information.";

            // The cache window is three times the last load time. A 4 s load gives 12 s, while a
            // 15 min load gives 45 min, which is then capped to 30 min.
            TimeSpan newCacheTime = new TimeSpan(ComponentCommandHandler.loadTime.Ticks * 3);

            if (newCacheTime > TimeSpan.FromMinutes(30.0))
            {
                newCacheTime = TimeSpan.FromMinutes(30.0);
            }

            // This check is made without the lock. Both branches repeat the full test under
            // cacheLock, so the decision that counts is the locked one.
            if (forceRefresh || (DateTime.Now - ComponentCommandHandler.lastQuery) > newCacheTime)
            {
                lock (cacheLock)
                {
                    // Re-tested after taking the lock, because another caller may have rebuilt the
                    // cache while this one waited.
                    if (forceRefresh || (DateTime.Now - ComponentCommandHandler.lastQuery) > newCacheTime || string.IsNullOrEmpty(cachedResult))
                    {
                        Stopwatch sw = new Stopwatch();
                        sw.Start();

                        List<String> keys = new List<string>();
                        Dictionary<string, SqlServerInfo> sqlServers = new Dictionary<string, SqlServerInfo>();

                        foreach (SqlServerInfo sql in SqlServerInfo.InitSqlInfo())
                        {
                            keys.Add(sql.Name);
                            // Dictionary.Add throws if two instances report the same name.
                            sqlServers.Add(sql.Name, sql);
                        }

                        progressReporter.IncrementProgress();

                        // Sorting the names fixes the output order, so cached and fresh results
                        // list servers the same way.
                        keys.Sort();

                        foreach (string key in keys)
                        {
                            SqlServerInfo sqlServerinfo = sqlServers[key];
                            foreach (SqlDatabaseInfo sqlDatabaseInfo in sqlServerinfo.Databases)
                            {
                                result.AppendFormat("<{0}>", CommandObjectEnum.COMPONENTINFO);

                                XmlUtil.AddXmlNode(result, "Server", key);
                                XmlUtil.AddXmlNode(result, "ServerVersion", sqlServerinfo.DisplayVersion);
                                XmlUtil.AddXmlNode(result, "Name", sqlDatabaseInfo.Name);
                                XmlUtil.AddXmlNode(result, "Info", sqlDatabaseInfo.NameTag);
                                XmlUtil.AddXmlNode(result, "WriterName", RMSSqlServerPlugin.WriterServiceName);

                                // Volume details for each database are appended inside its
                                // COMPONENTINFO element before the element is closed.
                                FormatVolumeInfo(SqlServerInfo.GetAffectedVolumes(sqlDatabaseInfo), result);

                                result.AppendFormat("</{0}>", CommandObjectEnum.COMPONENTINFO);
                            }
                        }

                        sw.Stop();

                        // Timing and timestamp are updated only after a full rebuild, never on a
                        // cache hit. An inventory with no databases leaves cachedResult empty, so
                        // every later call rebuilds.
                        ComponentCommandHandler.loadTime = sw.Elapsed;
                        ComponentCommandHandler.lastQuery = DateTime.Now;
                        // This stores the builder's entire contents, including anything it held
                        // before this call.
                        ComponentCommandHandler.cachedResult = result.ToString();
                    }
                    else
                    {
                        progressReporter.IncrementProgress();

                        // A cache hit still advances progress, so the reporter sees two steps
                        // either way.
                        result.Append(cachedResult);
                    }
                }
            }
            else
            {
                lock (cacheLock)
                {
                    // Same locked re-check as the other branch; a concurrent forced refresh may
                    // already have filled the cache.
                    if (forceRefresh || (DateTime.Now - ComponentCommandHandler.lastQuery) > newCacheTime || string.IsNullOrEmpty(cachedResult))
                    {
                        Stopwatch sw = new Stopwatch();
                        sw.Start();

                        List<String> keys = new List<string>();
                        Dictionary<string, SqlServerInfo> sqlServers = new Dictionary<string, SqlServerInfo>();

                        foreach (SqlServerInfo sql in SqlServerInfo.InitSqlInfo())
                        {
                            keys.Add(sql.Name);
                            sqlServers.Add(sql.Name, sql);
                        }

                        progressReporter.IncrementProgress();

                        keys.Sort();

                        foreach (string key in keys)
                        {
                            SqlServerInfo sqlServerinfo = sqlServers[key];
                            foreach (SqlDatabaseInfo sqlDatabaseInfo in sqlServerinfo.Databases)
                            {
                                result.AppendFormat("<{0}>", CommandObjectEnum.COMPONENTINFO);

                                XmlUtil.AddXmlNode(result, "Server", key);
                                XmlUtil.AddXmlNode(result, "ServerVersion", sqlServerinfo.DisplayVersion);
                                XmlUtil.AddXmlNode(result, "Name", sqlDatabaseInfo.Name);
                                XmlUtil.AddXmlNode(result, "Info", sqlDatabaseInfo.NameTag);
                                XmlUtil.AddXmlNode(result, "WriterName", RMSSqlServerPlugin.WriterServiceName);

                                FormatVolumeInfo(SqlServerInfo.GetAffectedVolumes(sqlDatabaseInfo), result);

                                result.AppendFormat("</{0}>", CommandObjectEnum.COMPONENTINFO);
                            }
                        }

                        sw.Stop();

                        ComponentCommandHandler.loadTime = sw.Elapsed;
                        ComponentCommandHandler.lastQuery = DateTime.Now;
                        ComponentCommandHandler.cachedResult = result.ToString();
                    }
                    else
                    {
                        progressReporter.IncrementProgress();

                        result.Append(cachedResult);
                    }
                }
            }
        } 
    }
}
