/*
 * Serves requests about background processes that were queued earlier, choosing a status, a result
 * or a filtered bulk listing from the action name. Every branch reads its parameters from the base
 * handler's GetArguments dictionary and asks the single AsyncCommandProcessor instance for data,
 * so this handler keeps no state of its own. A single status or result needs an AsyncID that
 * parses as an unsigned 64-bit handle. The bulk listing walks every handle the processor knows,
 * keeps only those that pass all supplied filters, and joins one XML fragment per line with no
 * enclosing root element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.RequestHandlers.Async;
namespace ReplayManagerRequestor.RequestHandlers.Async
{
    public class AsyncCommandHandler : CommandHandler
    {
        public AsyncCommandHandler(XmlDocument request) : base(request)
        {
        }

        public override string ProcessRequestInternal(string action)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name, so an
            // unrecognised action fails here rather than reaching the default branch.
            AsyncCommandEnum commEnum = (AsyncCommandEnum)Enum.Parse(typeof(AsyncCommandEnum), action);
            switch (commEnum)
            {
                case AsyncCommandEnum.GET:
                    return Get();
                case AsyncCommandEnum.GETRESULT:
                    return GetResult();
                case AsyncCommandEnum.GETBULK:
                    return GetBulk();
                default:
                    // Reached only by an enum member that has no case above; the caller then gets
                    // an empty string, not an error.
                    return string.Empty;
            }
        }

        protected override Type GetActionEnumType()
        {
            return typeof(AsyncCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "ASYNC";
        }

        /// <summary>
        /// Requires AsyncID to parse as a ulong: "-1" or "abc" raise the invalid-handle exception,
        /// and a missing key raises the required exception.
        /// </summary>
        private string Get()
        {
            ulong asyncID = 0L;
            Dictionary<string, string> arguments = base.GetArguments();
            if (!arguments.ContainsKey("AsyncID"))
            {
                throw new Exception("Async ID is required.");
            }
            if (!ulong.TryParse(arguments["AsyncID"], out asyncID))
            {
                throw new Exception(string.Format("Async process handle {0} is invalid.", arguments["AsyncID"]));
            }
            return AsyncCommandProcessor.GetInstance().GetStatus(asyncID, true);
        }

        /// <summary>
        /// Each filter is applied only when its argument is present and parses. A present filter
        /// that fails to parse is dropped, not rejected, so a bad value widens the listing instead
        /// of emptying it.
        /// </summary>
        private string GetBulk()
        {
            // filters
            bool filtered = false;
            bool? complete = null; // or !complete
            bool? failed = null; // NOTE: failed state != !complete
            ReplayManagerAPI.ProcessQueueType? parentQueue = null;
            Guid? backupSetId = null;
            Guid? restorePointId = null;
            List<ulong> asyncIds = new List<ulong>(); // by handle


            //
            // Extract the filters
            //
            Dictionary<string, string> arguments = base.GetArguments();

            long complFlag;
            // Any integer counts as a flag: "0" gives false and "2" gives true, while "yes" fails
            // the parse and leaves the filter off.
            if ( arguments.ContainsKey("Complete") && Int64.TryParse(arguments["Complete"], out complFlag) )
            {
                complete = (complFlag != 0);
                filtered = true;
            }

            long failedFlag;
            if (arguments.ContainsKey("Failed") && Int64.TryParse(arguments["Failed"], out failedFlag))
            {
                failed = (failedFlag != 0);
                filtered = true;
            }

            string parsedQueueName;
            if ( arguments.ContainsKey("ParentQueue") )
            {
                parsedQueueName = null;
                try
                {
                    parsedQueueName = arguments["ParentQueue"];
                    // When the name does not match a queue value, the catch logs it and
                    // parentQueue stays null, so no queue filter applies.
                    parentQueue = (ReplayManagerAPI.ProcessQueueType) Enum.Parse(typeof(ReplayManagerAPI.ProcessQueueType), parsedQueueName);
                    filtered = true;
                }
                catch 
                {
                    Logger.WriteLog("Unable to parse queue name to proper enum: {0}", parsedQueueName);
                }
            }

            string buid;
            Guid empty;
            if( arguments.ContainsKey("BackupSetId") )
            {
                buid = null;
                try
                {
                    buid = arguments["BackupSetId"];
                    // If the Guid constructor throws, backupSetId is never assigned and stays
                    // null. An all-zero Guid is treated the same as no filter.
                    backupSetId = new Guid(buid);
                    Guid empty_bs = Guid.Empty;
                    if( empty_bs.Equals(backupSetId) )
                        backupSetId = null;
                    else
                        filtered = true;
                }
                catch
                {
                    Logger.WriteLog("Invalid BackupSet Guid: {0}", buid);
                }
            }
            if( arguments.ContainsKey("RestorePointId") )
            {
                var spuid = (string)null;
                try
                {
                    spuid = arguments["RestorePointId"];
                    restorePointId = new Guid(spuid);
                    empty = System.Guid.Empty;
                    if( empty.Equals(restorePointId) )
                        restorePointId = null;
                    else
                        filtered = true;
                }
                catch
                {
                    Logger.WriteLog("Invalid RestorePoint Guid: {0}", spuid);
                }
            }

            // Takes a comma list and skips pieces that are not numbers; for example "5,x,7"
            // collects handles 5 and 7. An input with no valid piece leaves the list empty, so the
            // handle check below is skipped.
            if ( arguments.ContainsKey("AsyncID") )
            {
                string pl = arguments["AsyncID"];
                if (!String.IsNullOrEmpty(pl))
                {
                    string[] comps = pl.Split(new char[] { ',' });
                    foreach (string comp in comps)
                    {
                        ulong comp_h = 0;
                        if (ulong.TryParse(comp, out comp_h))
                        {
                            asyncIds.Add(comp_h);
                            filtered = true;
                        }
                    }
                }
            }

            //
            // get the handles
            //
            StringBuilder sb = new StringBuilder();
            AsyncCommandProcessor proc = AsyncCommandProcessor.GetInstance();
            IList<ulong> handles = proc.GetBulkHandles();
            foreach( ulong handle in handles )
            {
                try
                {
                    // Any exception while reading or formatting a handle's report is swallowed by
                    // the catch below, so that handle is left out and the loop continues.
                    Common.ServiceProgressReporter report = proc.GetProgressReport(handle);

                    // apply filtering
                    if( filtered )
                    {
                        if( complete.HasValue && (complete.Value != report.Complete) )
                            continue;
                        if( failed.HasValue && (failed.Value != report.Failed) )
                            continue;
                        if( backupSetId.HasValue && !backupSetId.Value.Equals(report.BackupSetId) )
                            continue;
                        if( restorePointId.HasValue && !restorePointId.Value.Equals(report.RestorePointId) )
                            continue;
                        if( asyncIds.Count > 0 )
                        {
                            if( !asyncIds.Contains(handle) )
                                continue;
                        }
                        if( parentQueue.HasValue )
                        {
                            if( report.ParentQueue != parentQueue.Value )
                                continue;
                        }
                    }

                    var res = report.ToStringXml( handle );
                    sb.AppendLine(res);
                }
                catch
                {
                    // get over it
                }
            }
            return sb.ToString();
        }

        private string GetResult()
        {
            ulong asyncID = 0L;
            Dictionary<string, string> arguments = base.GetArguments();
            if (!arguments.ContainsKey("AsyncID"))
            {
                throw new Exception("Async ID is required.");
            }
            if (!ulong.TryParse(arguments["AsyncID"], out asyncID))
            {
                throw new Exception(string.Format("Async process handle {0} is invalid.", arguments["AsyncID"]));
            }
            AsyncCommandProcessor processor = AsyncCommandProcessor.GetInstance();
            // Wraps whatever the processor returns for the handle in an ASYNCRESULT element, for
            // example <ASYNCRESULT>text</ASYNCRESULT>.
            return string.Format("<{0}>{1}</{0}>", "ASYNCRESULT", processor.GetResult(asyncID));
        }
    }
}
