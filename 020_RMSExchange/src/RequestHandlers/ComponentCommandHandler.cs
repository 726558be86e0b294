/*
 * Lists the Exchange databases or storage groups available for backup as COMPONENTINFO XML,
 * producing the list asynchronously. GetBulk reads an optional Refresh argument and submits a
 * query process whose callback is GetBulkInternal. The callback either replays a cached result or
 * queries the server, writing one element per component with server, version, name, info, writer
 * and volume details. The static fields form a cache shared by every handler instance: loadTime,
 * lastQuery and cachedResult are written together under cacheLock after a completed query. The
 * cache's age limit is derived from how long the last query took.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;
using ReplayManagerRequestor.Common;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon;
using ReplayManagerCommon.Cluster;
using System.Text;
using RMSExchange.Util;

namespace RMSExchange.RequestHandlers
{
    class ComponentCommandHandler : CommandHandler
    {
        public ComponentCommandHandler(XmlDocument request)
            : base(request)
        {
            this.extension = RMSExchangePlugin.instance;
        }

        public override string ProcessRequestInternal(string action)
        {
            ComponentCommandEnum commandAction = (ComponentCommandEnum)Enum.Parse(typeof(ComponentCommandEnum), action);
            switch (commandAction)
            {
                case ComponentCommandEnum.GETBULK:
                    return GetBulk();
            }

            return string.Empty;
        }

        protected override Type GetActionEnumType()
        {
            return typeof(ComponentCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "COMPONENTINFO";
        }

        /// <summary>
        /// Duration of the last completed query. It starts at zero, so the first timeout is zero
        /// and the first call always queries.
        /// </summary>
        private static TimeSpan loadTime = new TimeSpan(0);
        /// <summary>
        /// Starts at DateTime's minimum value, so the age check fails until a query has completed.
        /// </summary>
        private static DateTime lastQuery = new DateTime(0);
        /// <summary>
        /// An empty value is never served even when fresh, so a completed query that appended
        /// nothing is not reused.
        /// </summary>
        private static string cachedResult = string.Empty;
        private static object cacheLock = new object();

        private string GetBulk()
        {
            bool refresh = false;
            Dictionary<string, string> args = GetArguments();
            if (args.ContainsKey("Refresh"))
            {
                // An unparsable value leaves refresh false, so only a value bool.TryParse accepts,
                // such as 'true' or 'True', forces a new query.
                bool.TryParse(args["Refresh"], out refresh);
            }
            ComponentQueryProcess proc = new ComponentQueryProcess(3, refresh, new ComponentQueryCallback(GetBulkInternal), "ExchangeServer", false);
            AsyncCommandProcessor processor = AsyncCommandProcessor.GetInstance();
            // The reply is the string SubmitNewProcess returns followed by a success element; the
            // component XML itself is produced later by the callback.
            return string.Format(@"{0}<Success>1</Success>", processor.SubmitNewProcess(proc));
        }

        private void GetBulkInternal(bool forceRefresh, StringBuilder result, ServiceProgressReporter progressReporter)
        {
			progressReporter.IncrementProgress();
            progressReporter.ProgressText = "Collecting Exchange information.";
            // The cache stays fresh for three times the last load time. A 4-minute query keeps
            // results for 12 minutes, while a 15-minute query would give 45 and is capped to 30.
            TimeSpan timeout = new TimeSpan(loadTime.Ticks * 3);
			
			//Cap the timeout to 30 minutes as (elapsed) times larger than that
			//might indicate abnormal condition(s)
			if (timeout > TimeSpan.FromMinutes(30))
			{
				timeout = TimeSpan.FromMinutes(30);
			}

            // An unlocked pre-check on the shared statics; the same test is repeated under
            // cacheLock because another thread may be rewriting the cache fields.
            if (!forceRefresh && (DateTime.Now - lastQuery) <= timeout)
            {
                lock (cacheLock)
                {
                    if (!forceRefresh && ((DateTime.Now - lastQuery) <= timeout) && !String.IsNullOrEmpty(cachedResult))
                    {
                        progressReporter.IncrementProgress();
                        result.Append(cachedResult);
                        return;
                    }
                }
            }

            // The lock is held for the whole query, so concurrent callers wait here. Through the
            // re-check below, they can then take the result the first caller just cached instead
            // of querying again.
            lock (cacheLock)
            {
                //Perform the test and return if refresh not requested and cached results exist
                if (!forceRefresh && ((DateTime.Now - lastQuery) <= timeout) && !String.IsNullOrEmpty(cachedResult))
                {
                    progressReporter.IncrementProgress();
                    result.Append(cachedResult);
                    return;
                }

                Stopwatch sw = new Stopwatch();
                sw.Start();
                ExchangeInfo ei = null;
                try
                {
                    ei = ExchangeInfo.InitExchangeInfo();
                    // The second space-separated token of ExchangeVersion is read as the dotted
                    // version, and its first part as the major number. Token '8.3' gives 8 and
                    // passes, while '5.5' gives 5 and returns with nothing appended, leaving the
                    // cache unchanged. A string with fewer than three tokens skips the check, and
                    // a non-numeric major part throws into the catch below.
                    string[] exchVer = ei.ExchangeVersion.Split(' ');

                    if (exchVer.Length > 2)
                    {
                        Logger.WriteLog("MS Exchange Server found. Exchange version : {0}", exchVer[1]);

                        if (exchVer[1].Length != 0)
                        {
                            int majorNum = Int32.Parse(exchVer[1].Split('.')[0]);
                            if (!exchVer[1].StartsWith("14.") && majorNum < 6)
                            {
                                Logger.WriteEventWarning("Unsupported version of Exchange Server found on host '{0}'.\r\nFound version: {1}", ei.Name, ei.ExchangeVersion);
                                return;
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure above, including a null result from InitExchangeInfo reaching
                    // the Split call, records this reason on the reporter and rethrows, so no
                    // cache field is updated.
                    progressReporter.FailureReason = "Exchange may not be installed or running";
                    throw;
                }
                progressReporter.IncrementProgress();

                // Newer layouts list each mailbox database that is mounted and for which
                // IsDatabaseLocalPrimary holds; older layouts list storage groups instead.
                if (ExchangeInfo.IsExchange2010 || ExchangeInfo.IsExchange2013)
                {
                    foreach (MailboxStore mdbstore in ei.MailboxDatabases)
                    {
                        if (ExchangeInfo.IsDatabaseLocalPrimary(mdbstore.Name))
                        {
                            if (mdbstore.MountStatus)
                            {
                                result.AppendFormat("<{0}>", "COMPONENTINFO");

                                string mdbInfo = mdbstore.NameTag;
                                XmlUtil.AddXmlNode(result, "Server", ei.Name);
                                XmlUtil.AddXmlNode(result, "ServerVersion", ei.ExchangeVersion);
                                XmlUtil.AddXmlNode(result, "Name", mdbstore.Name);
                                XmlUtil.AddXmlNode(result, "Info", mdbInfo);
                                XmlUtil.AddXmlNode(result, "WriterName", "Microsoft Exchange Writer");
                                FormatVolumeInfo(ei.GetAffectedVolumes(mdbstore), result);
                                result.AppendFormat("</{0}>", "COMPONENTINFO");
                            }
                        }
                    }

                }
                else
                {
                    foreach (ExchStorageGroupInfo stgroup in ei.StorageGroups) 
                    {
						//Condition 1: If normal standalone Exchange, do not check this 
                        if (!ClusterUtil.IsClustered() || ClusterUtil.IsExchangeResourceLocal(ei.Name))
                        {
							// A group is skipped only when every one of its stores is dismounted.
							// With 3 stores and 2 dismounted it is still listed, and a group with
							// no stores counts 0 of 0 and is listed too.
							int dbs_unmounted = 0;
							int dbs_total = 0;
							foreach (MailboxStore mdb in stgroup.MailboxStoreList)
							{
								dbs_total++;
								if (!mdb.MountStatus)
								{
									Logger.WriteLog("Db not mounted for {0}\\{1}", stgroup.Name, mdb.Name);
									dbs_unmounted++;
								}
							}

							foreach (MailboxStore pdb in stgroup.PublicStoreList)
							{
								dbs_total++;
								if (!pdb.MountStatus)
								{
									Logger.WriteLog("Public Store not mounted for {0}\\{1}", stgroup.Name, pdb.Name);
									dbs_unmounted++;
								}
							}

                            /**
                             * If all the component DBs are unmounted
                             * dont add component
                             */
                            if (dbs_unmounted > 0)
                            {
                                Logger.WriteLogDebug("Dismounted: {0}/{1}", dbs_unmounted, dbs_total);
                                if (dbs_unmounted == dbs_total)
                                {
                                    Logger.WriteLog("Not listing the StorageGroup [{0}] in the components because " +
                                                    "all components are dismounted",
                                                    stgroup.Name);
                                    continue;
                                }
                            }

                            result.AppendFormat("<{0}>", "COMPONENTINFO");

                            string sgInfo = stgroup.NameTag;
                            XmlUtil.AddXmlNode(result, "Server", ei.Name);
                            XmlUtil.AddXmlNode(result, "ServerVersion", ei.ExchangeVersion);
                            XmlUtil.AddXmlNode(result, "Name", stgroup.Name);
                            XmlUtil.AddXmlNode(result, "Info", sgInfo);
                            XmlUtil.AddXmlNode(result, "WriterName", "Microsoft Exchange Writer");
                            FormatVolumeInfo(ei.GetAffectedVolumes(stgroup), result);
                            result.AppendFormat("</{0}>", "COMPONENTINFO");
                        }
                    }
                }
                // The cache is written only after a completed query, and cachedResult takes the
                // full content of the builder, including anything it held before this call.
                sw.Stop();
                loadTime = sw.Elapsed;
                lastQuery = DateTime.Now;
                cachedResult = result.ToString();
            }
        }
    }
}
