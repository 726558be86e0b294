/*
 * Supplies the shared restore-point request operations that concrete handlers dispatch to: reading
 * stored documents, listing, editing, copying, deleting and starting background snapshot work.
 * Each operation reads the request's argument dictionary, usually loads a RestorePoint by
 * SnapshotSetId and its owning BackupSet, and throws when a required key or record is missing.
 * Long-running actions such as remove, expose, unexpose, import, mask and resync only build a
 * process object and return the handle string from AsyncCommandProcessor. Element names are built
 * from the subclass's GetObjectType, and application scoping comes from the inherited extension
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManager.Data;
using ReplayManager.Data.Model;
using ReplayManagerRequestor.RequestHandlers.Async;
using ReplayManagerCommon.Utils;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;


namespace ReplayManagerRequestor.RequestHandlers
{
    public abstract class RestorePointBaseCommandHandler : CommandHandler
    {
        public RestorePointBaseCommandHandler(XmlDocument request) : base(request) { }

        /// <summary>
        /// Returns a report log for the specified restore point.
        /// </summary>
        /// <returns>A result xml document.</returns>
        protected virtual string GetReport()
        {
            // The SnapshotSetId string is passed straight to the lookup, and a missing record
            // becomes an exception rather than an empty report.
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("Snapshot set ID is required.");

            RestorePoint restorePoint = RestorePoint.GetRestorePoint(arguments["SnapshotSetId"]);
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            // Create the formated result with out encapculation xml
            var sb = new StringBuilder();
            // The element name is the object type plus "REPORT"; for example, a type "X" gives
            // XREPORT.
            XmlUtil.AddXmlNode(sb, string.Format("{0}REPORT", GetObjectType()), restorePoint.SnapshotReport);
            return sb.ToString();
        }

        /// <summary>
        /// Formats the restore points writer metadata document.
        /// </summary>
        /// <returns></returns>
        protected string GetWriterMetadataDoc()
        {
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("Snapshot set ID is required.");

            RestorePoint restorePoint = RestorePoint.GetRestorePoint(arguments["SnapshotSetId"]);
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            // Same lookup as GetReport; the writer metadata text is wrapped in an element named
            // from the object type plus "WMD".
            return XmlUtil.FormatXmlNode(String.Format("{0}WMD", GetObjectType()), restorePoint.WriterMetadataDocument);
        }

        /// <summary>
        /// Formats the restore point backup component document.
        /// </summary>
        /// <returns></returns>
        protected string GetBackupComponentDoc()
        {
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("Snapshot set ID is required.");

            RestorePoint restorePoint = RestorePoint.GetRestorePoint(arguments["SnapshotSetId"]);
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            // Wraps the backup component document in an element named from the object type plus
            // "BCD".
            return XmlUtil.FormatXmlNode(String.Format("{0}BCD", GetObjectType()), restorePoint.BackupComponentDocument);
        }

        protected virtual string GetBulk()
        {
            // The initial capacity is 4 × 1048576 = 4,194,304 characters, which avoids repeated
            // growth when listing many restore points.
            StringBuilder sb = new StringBuilder(1048576 * 4);
            // Lists only backup sets belonging to this handler's application, with one formatted
            // line per restore point and its component list.
            foreach (BackupSet bs in BackupSet.GetBackupSetsByAppID(extension.ApplicationID))
            {
                foreach (RestorePoint restorePoint in bs.RestorePoints)
                {
                    var components = RestorePointComponentInfo.GetComponentsByRestorePointID(restorePoint.RestorePointID).Cast<ComponentInfo>().ToList();
                    sb.AppendLine(ResultFormatter.FormatRestorePoint(bs, restorePoint, components));
                }
            }
            return String.Format(RESULT_FORMAT_STRING, sb.ToString());
        }

        private string FormatRestorePoint(RestorePoint restorePoint)
        {
            // Loads the owning backup set because the formatter needs it as well as the restore
            // point.
            BackupSet bs = BackupSet.GetBackupSet(restorePoint.BackupSetID);
            if (bs == null) throw new Exception("The backup set associated with the restore was not found.");

            return ResultFormatter.FormatRestorePoint(bs, restorePoint);
        }

        /// <summary>
        /// Deletes the restore point associated with the arguments.
        /// This runs as an async process.
        /// </summary>
        /// <returns>Result XML document with the appropriate results.</returns>
        protected string Remove()
        {
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("SnapshotSet ID is required.");

            // new Guid throws FormatException for a malformed id before any lookup happens.
            RestorePoint restorePoint = RestorePoint.GetRestorePoint(new Guid(arguments["SnapshotSetId"]));
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            // Start an async process
            RestorePointDeleteProcess process = new RestorePointDeleteProcess(restorePoint, extension.ApplicationName);
            // Deletion happens in the background; the caller receives the process handle and can
            // poll it through the async handler.
            return AsyncCommandProcessor.GetInstance().SubmitNewProcess(process);
        }

        protected string RemoveEntry()
        {
            Guid snapshotSetID = Guid.Empty;
            Guid backupSetID = Guid.Empty;
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("SnapshotSet ID is required.");
            if (!arguments.ContainsKey("BackupSetId"))
                throw new Exception("BackupSetID is required.");

            // Both ids must be valid Guid strings, or the constructor throws before anything is
            // deleted.
            snapshotSetID = new Guid(arguments["SnapshotSetId"]);
            backupSetID = new Guid(arguments["BackupSetId"]);

            RestorePoint restorePoint = RestorePoint.GetRestorePoint(snapshotSetID);
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            // The supplied backup set id replaces the stored one before Delete runs, so the delete
            // acts on the restore point as it is filed under that set.
            restorePoint.BackupSetID = backupSetID;
            restorePoint.Delete();

            // If the 'move' arg and this is a 'transportable' entry, tell the service to remove all restore points from other nodes
            if (arguments.ContainsKey("Move"))
            {
                // Only the presence of the Move key matters, not its value; other nodes are told
                // only about transportable entries.
                if (restorePoint.Transportable)
                    ClusterSync.NotifyNodesRestorePoint(restorePoint.LastModified);
            }

            return ResultFormatter.SuccessResult;
        }

        protected string CreateCopy()
        {
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            if (!arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("Restore point ID is required.");

            if (!arguments.ContainsKey("Snapshots"))
                throw new Exception("Snapshot information missing.");

            // Find BackupSet
            BackupSet backupSet = BackupSet.GetBackupSet(arguments["BackupID"]);
            if (backupSet == null)
                throw new Exception("Backup set was not found.");


            // Get restore point values
            Guid restorePointID = new Guid(arguments["SnapshotSetId"]);
            // Defaults used when an argument is absent: a full backup, the current time for both
            // timestamps, and not verified.
            String backupType = "Full";
            String extensionOptions = String.Empty;
            DateTime createTime = DateTime.Now;
            DateTime completeTime = DateTime.Now;
            DateTime verificationCompleteTime = new DateTime(0);
            VerificationState verificationResult = VerificationState.NotVerified;
            bool isVerified = false;
            bool keep = false;
            int licenseType = 0;
            string notes = String.Empty;

            if (arguments.ContainsKey("BackupType")) backupType = arguments["BackupType"];
            if (arguments.ContainsKey("Verified"))
            {
                int verificationResultNum = 0;
                // An undefined or unparsable number leaves the state NotVerified. Only Success
                // sets isVerified, and VerificationTime is read only in that case.
                int.TryParse(arguments["Verified"], out verificationResultNum);
                if( Enum.IsDefined(typeof(VerificationState), verificationResultNum) )
                    verificationResult = (VerificationState)verificationResultNum;
                if (verificationResult == VerificationState.Success)
                {
                    if (arguments.ContainsKey("VerificationTime")) DateTime.TryParse(arguments["VerificationTime"], out verificationCompleteTime);
                    isVerified = true;
                }
            }
            // A failed TryParse writes DateTime.MinValue into the out variable, so a malformed
            // value replaces the current-time default rather than keeping it.
            if (arguments.ContainsKey("Completed")) DateTime.TryParse(arguments["Completed"], out completeTime);
            if (arguments.ContainsKey("Created")) DateTime.TryParse(arguments["Created"], out createTime);
            if (arguments.ContainsKey("Keep")) bool.TryParse(arguments["Keep"], out keep);
            if (arguments.ContainsKey("LicenseType")) int.TryParse(arguments["LicenseType"], out licenseType);
            if (arguments.ContainsKey("ExtensionOptions")) extensionOptions = arguments["ExtensionOptions"];
            if (arguments.ContainsKey("Notes")) notes = arguments["Notes"];

            // Copies are always stored as successful and transportable, whatever the source
            // reported.
            RestorePoint restorePoint = new RestorePoint
            {
                RestorePointID = restorePointID,
                BackupSetID = backupSet.BackupSetID,
                CompleteTimeStamp = completeTime,
                CreateTimeStamp = createTime,
                BackupState = BackupStatus.Successful,
                Transportable = true,
                Verified = isVerified,
                FullBackup = (String.Compare(backupType, "Full", true) == 0),
                Keep = keep,
                LicenseType = licenseType,
                ExtensionOptions = extensionOptions,
                Notes = notes,
            };

            if (isVerified)
            {
                restorePoint.VerificationComplete = verificationCompleteTime;
                restorePoint.VerificationResult = verificationResult;
            }

            // Get the snapshot report off the restore point
            if (arguments.ContainsKey("ReportText"))
                restorePoint.OverrideReportLog(arguments["ReportText"]);

            // Get the BCD and the WMD documents
            if (arguments.ContainsKey("BCD")) restorePoint.BackupComponentDocument = arguments["BCD"];
            // BCD and WMD are stored exactly as passed, with no validation.
            if (arguments.ContainsKey("WMD")) restorePoint.WriterMetadataDocument = arguments["WMD"];

            // Split up the snapshots
            string[] snapshots = arguments["Snapshots"].Split(new string[] { ";|;" }, StringSplitOptions.None);
            // Entries are separated by ";|;" and each has the form "guid`mountpoint". For example,
            // "G1`C:\;|;G2`D:\" adds two snapshots. An entry without a backtick throws
            // IndexOutOfRangeException on parts[1].
            foreach (string snapshot in snapshots)
            {
                string[] parts = snapshot.Split('`');
                Snapshot addSnapshot = new Snapshot
                {
                    SnapshotID = new Guid(parts[0]),
                    SourceMountPoint = parts[1]
                };

                restorePoint.AddSnapshot(addSnapshot);
            }

            // see if this is a deleted restore point
            var existingRestorePoint = RestorePoint.GetRestorePoint(restorePoint.RestorePointID);
            // A match that is soft-deleted or filed under another backup set is hard-deleted
            // first. A live match in the same set is left in place before Save.
            if (existingRestorePoint != null)
            {
                // if the restore point is to be in a different backup set, then this
                // must be a move.  The existing restore point should be eliminated.
                if (existingRestorePoint.Deleted || existingRestorePoint.BackupSetID != restorePoint.BackupSetID)
                    existingRestorePoint.HardDelete();
            }

            // save it
            restorePoint.Save();

            return ResultFormatter.FormatRestorePoint(backupSet, restorePoint);
        }

        /// <summary>
        ///  Modifies attributes of a restore point.
        /// </summary>
        /// <returns>Result xml document with the appropriate results.</returns>
        protected virtual string Set()
        {
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("SnapshotSet ID is required.");

            RestorePoint restorePoint = RestorePoint.GetRestorePoint(new Guid(arguments["SnapshotSetId"]));
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            // TryParse accepts "true" or "false" in any letter case. Otherwise only "1" gives
            // true, so "yes" sets Keep to false.
            if( arguments.ContainsKey("Keep") && !String.IsNullOrEmpty(arguments["Keep"]) )
            {
                bool keep = restorePoint.Keep;
                if( Boolean.TryParse(arguments["Keep"], out keep) )
                    restorePoint.Keep = keep;
                else
                    restorePoint.Keep = (arguments["Keep"] == "1");
            }

            if( arguments.ContainsKey("LicenseType") && !String.IsNullOrEmpty(arguments["LicenseType"]) )
            {
                int lt = restorePoint.LicenseType;
                // Every integer string parses here, so the switch below only sees non-integer text
                // and sets 0; for example "two" becomes 0.
                if( int.TryParse(arguments["LicenseType"], out lt) )
                    restorePoint.LicenseType = lt;
                else
                {
                    switch( arguments["LicenseType"] )
                    {
                        case "0":
                            restorePoint.LicenseType = 0;
                            break;
                        case "1":
                            restorePoint.LicenseType = 1;
                            break;
                        case "2":
                            restorePoint.LicenseType = 2;
                            break;
                        default:
                            restorePoint.LicenseType = 0;
                            break;

                    }
                }
            }

            if( arguments.ContainsKey("Notes") )
            {
                string notes = arguments["Notes"] ?? String.Empty;
                // Environment.NewLine is replaced first so that "a\r\nb" becomes "a b" rather than
                // "a  b". Any stray CR or LF is then turned into a space as well.
                notes = notes.Replace(Environment.NewLine, " ")
                    .Replace('\n', ' ')
                    .Replace('\r', ' ');
                restorePoint.Notes = notes; 
            }

            // Keep, LicenseType and Notes are saved together; a request with none of these keys
            // still saves the record unchanged.
            restorePoint.Save();

            // If the arguments had a 'source' parameter, and this is a transportable snapshot, we will notify the service to have the other nodes pull this data.
            if( arguments.ContainsKey("Source") && restorePoint.Transportable )
                ClusterSync.NotifyNodesRestorePoint(restorePoint.LastModified);

            // Re-reads the backup set so the returned XML reflects the saved state.
            return FormatRestorePoint(restorePoint);
        }

        /// <summary>
        /// This will expose the snap shot context
        /// </summary>
        /// <returns>Result xml document with the appropriate results.</returns>
        protected string Expose()
        {
            Dictionary<string, string> arguments = GetArguments();
            bool makeWriteable = false;

            if( !arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("Snapshot Set ID is required.");

            if( !arguments.ContainsKey("ExposeInfo") )
                throw new Exception("Must provide access paths for devices.");
            
            // A present but unparsable value leaves the volumes read-only.
            if( arguments.ContainsKey("MakeWriteable") )
                if( !bool.TryParse(arguments["MakeWriteable"], out makeWriteable) )
                    makeWriteable = false;

            // Get Restore point and Backup set
            RestorePoint restorePoint = RestorePoint.GetRestorePoint(arguments["SnapshotSetId"]);
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            BackupSet bs = BackupSet.GetBackupSet(restorePoint.BackupSetID);
            if (bs == null)
                throw new Exception("Restore points backup set definition was not found.");

            // Extract the exposure list argument
            List<string> exposureArgs = new List<string>();
            // Uses the same ";|;" and backtick layout as the Snapshots argument of CreateCopy.
            exposureArgs.AddRange(arguments["ExposeInfo"].Split(new string[] { ";|;" }, StringSplitOptions.None));

            // Build the expose info
            Dictionary<Guid, string> exposureInfo = new Dictionary<Guid, string>(exposureArgs.Count);
            foreach( string arg in exposureArgs )
            {
                string[] p = arg.Split('`');
                // Dictionary.Add throws on a repeated snapshot Guid, and an entry without a
                // backtick throws on p[1].
                exposureInfo.Add(new Guid(p[0]), p[1]);
            }

            // Start an async process
            SnapshotExposeProcess process = new SnapshotExposeProcess(bs, restorePoint, exposureInfo, extension, makeWriteable);
            return AsyncCommandProcessor.GetInstance().SubmitNewProcess(process);
        }

        /// <summary>
        /// This will unexpose the snap shot context
        /// </summary>
        /// <returns>Result xml document with the appropriate results.</returns>
        protected string Unexpose()
        {
            Dictionary<string, string> arguments = GetArguments();
            if( !arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("Snapshot Set ID is required.");

            // Get restore point and backup set
            RestorePoint restorePoint = RestorePoint.GetRestorePoint(arguments["SnapshotSetId"]);
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            BackupSet bs = BackupSet.GetBackupSet(restorePoint.BackupSetID);
            if (bs == null)
                throw new Exception("Backup set definition was not found.");

            // Start an async process
            SnapshotUnexposeProcess process = new SnapshotUnexposeProcess(bs, restorePoint);
            // The process is submitted before the cmdVersion check, so it runs even when the
            // exception below is thrown.
            string result = AsyncCommandProcessor.GetInstance().SubmitNewProcess(process);
            // Requests that omit cmdVersion get an exception instead of the handle; only the key's
            // presence is checked.
            if (!arguments.ContainsKey("cmdVersion"))
                throw new Exception("The unexpose process has been queued up, but due to an API change the result was not able to be returned.\r\nPlease upgrade the Replay Manager Management Tools (6.1 or newer) in order to resolve this issue.\r\nTo see the status of the unexpose, please refresh the restore point.");
            else 
                return result;
        }

        /// <summary>
        /// Performs the import of this type of snapshot which will cause a local restore point instance to be created.
        /// </summary>
        /// <returns>Appropriate result xml document.</returns>
        protected string Import()
        {
            Dictionary<string, string> arguments = GetArguments();
            if( !arguments.ContainsKey("SnapshotSetId") )
                throw new Exception("Snapshot Set ID is required.");

            // Get restore point and backup set
            RestorePoint restorePoint = RestorePoint.GetRestorePoint(arguments["SnapshotSetId"]);
            if( restorePoint == null )
                throw new Exception("Requested restore point was not found.");

            BackupSet bs = BackupSet.GetBackupSet(restorePoint.BackupSetID);
            if( bs == null )
                throw new Exception("Restore points backup set definition was not found.");

            // Start an async process
            RestorePointImportProcess process = new RestorePointImportProcess(bs, restorePoint, extension);
            // Import, like expose, hands the restore point, backup set and extension to a
            // background process and returns its handle.
            return AsyncCommandProcessor.GetInstance().SubmitNewProcess(process);
        }

        protected string Mask()
        {
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("Snapshot Set ID is required.");

            // Get restore point and backup set
            RestorePoint restorePoint = RestorePoint.GetRestorePoint(arguments["SnapshotSetId"]);
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            BackupSet bs = BackupSet.GetBackupSet(restorePoint.BackupSetID);
            if (bs == null)
                throw new Exception("Backup set definition was not found.");

            // Start an async process
            RestorePointMaskProcess process = new RestorePointMaskProcess(bs, restorePoint);
            // Masking needs only the restore point and its backup set.
            return AsyncCommandProcessor.GetInstance().SubmitNewProcess(process);
        }

        protected virtual string Resync()
        {
            Dictionary<string, string> arguments = GetArguments();
            if( !arguments.ContainsKey("SnapshotSetId"))
                throw new Exception("Snapshot Set ID is required.");

            // Get restore point and backup set
            RestorePoint restorePoint = RestorePoint.GetRestorePoint(arguments["SnapshotSetId"]);
            if (restorePoint == null)
                throw new Exception("Requested restore point was not found.");

            BackupSet bs = BackupSet.GetBackupSet(restorePoint.BackupSetID);
            if (bs == null)
                throw new Exception("Restore points backup set definition was not found.");

            // Build exposed volume info
            Dictionary<Guid, string> exposureInfo = new Dictionary<Guid, string>(restorePoint.Snapshots.Count);
            // Maps each snapshot back to its own source mount point, so a resync targets the
            // original locations. A repeated SnapshotID would throw on Add.
            foreach( Snapshot ss in restorePoint.Snapshots )
            {
                    exposureInfo.Add(ss.SnapshotID, ss.SourceMountPoint);
            }

            // Start an async process
            SnapshotResyncProcess process = new SnapshotResyncProcess(bs, restorePoint, exposureInfo, true, extension);

            // Returns the process handle; progress and the result are read later through the async
            // handler.
            return AsyncCommandProcessor.GetInstance().SubmitNewProcess(process);
        }
    }
}
