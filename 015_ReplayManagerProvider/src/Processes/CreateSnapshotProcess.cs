/*
 * Asks the storage center to take a replay for a snapshot set, either of one volume through
 * Volume.Pitc or of a whole rule group through FreezePitc, and reports the outcome through the
 * fields inherited from ProviderProcess. The constructor used decides the path: the single-volume
 * one sets snapInfo, the rule-group one leaves it null, and RunProcess dispatches on that. Each
 * path logs a localized event and sets failed. On failure it stores either the storage center's
 * ErrorString or the exception message in errorMessage. RunProcess signals the inherited wait
 * handle last, so a caller blocked on WaitHandle wakes only after failed and errorMessage are
 * final.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManagerProvider.Utils;
using StorageCenterAPI;
using StorageCenterAPI.Volume;
using StorageCenterAPI.Virtualization;

namespace ReplayManagerProvider.Processes
{
    public class CreateSnapshotProcess : ProviderProcess
    {
        private StorageCenter storageCenter;
        private Guid snapshotSetId;
        /// <summary>
        /// Set only by the single-volume constructor; when it is null, RunProcess takes the
        /// rule-group path.
        /// </summary>
        private SnapshotInfo snapInfo;
        private string snapshotUserStr = string.Empty;
        private string pitcAppIdString = string.Empty;
        private PitcRuleGroupObject ruleGroup;
        /// <summary>
        /// Used only on the rule-group path, and only to build the volume list for the log message;
        /// the replay itself is requested from ruleGroup.
        /// </summary>
        private IEnumerable<SnapshotInfo> snapInfoItems;

        /// <summary>
        /// Single-volume form. userString and pitcAppIdStr are sent to the storage center as the
        /// replay's user string and application id attributes.
        /// </summary>
        public CreateSnapshotProcess(StorageCenter storageCenter, SnapshotInfo snapshotInfo, Guid setId, String userString, String pitcAppIdStr)
        {
            this.storageCenter = storageCenter;
            this.snapInfo = snapshotInfo;
            this.snapshotSetId = setId;
            this.snapshotUserStr = userString;
            this.pitcAppIdString = pitcAppIdStr;
        }

        /// <summary>
        /// Rule-group form. pitcAppIdString stays empty here because the rule-group request uses
        /// the snapshot set id as its application id instead.
        /// </summary>
        public CreateSnapshotProcess(StorageCenter storageCenter, IEnumerable<SnapshotInfo> snapInfoItems, Guid setId, String userString, PitcRuleGroupObject ruleGroup)
        {
            this.storageCenter = storageCenter;
            this.snapshotSetId = setId;
            this.snapshotUserStr = userString;
            this.snapInfoItems = snapInfoItems;
            this.ruleGroup = ruleGroup;
        }

        public override void RunProcess(object state)
        {
            try
            {
                if(this.snapInfo == null)
                    this.RunProcessRuleGroup(state);
                else
                    this.RunProcessSingleVolume(state);
            }
            finally
            {
                // Runs whether the chosen path returns normally or throws, so a thread waiting on
                // WaitHandle is not left blocked.
                this.are.Set();
            }
        }

        /// <summary>
        /// Volume must already be resolved on snapInfo; unlike PreCommitSnapshotProcess, this
        /// method does no lookup by index. Success returns early with failed false. A false return
        /// from Pitc and any exception both fall through to the final failed = true.
        /// </summary>
        private void RunProcessSingleVolume(object state)
        {
            try
            {
                var volumeInfo = new Dictionary<String, String>(4);
                volumeInfo.Add(VolumeObject.ATTRIBUTE_FreezePitcSource, "2"); //Snapshot is from VSS.
                volumeInfo.Add(VolumeObject.ATTRIBUTE_FreezePitcUserStr, this.snapshotUserStr);
                // The same fixed "0" time-to-live is sent by the resync process when it takes its
                // own replay.
                volumeInfo.Add(VolumeObject.ATTRIBUTE_FreezePitcTimeToLive, "0");
                volumeInfo.Add(VolumeObject.ATTRIBUTE_FreezePitcAppIdStr, this.pitcAppIdString);
                if(this.snapInfo.Volume.Pitc(this.storageCenter, volumeInfo))
                {
                    Logger.WriteEvent(CGalnorenVSSProvider.localeManager.GetString("PRV_Message16"),
                        this.snapInfo.Volume.Name.Trim(),
                        this.snapInfo[SnapshotInfo.INFO_SSN].Trim(),
                        this.snapInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                        this.snapshotSetId,
                        this.snapshotUserStr);
                    this.failed = false;
                    return;
                }
                else
                {
                    Logger.WriteEventError(CGalnorenVSSProvider.localeManager.GetString("PRV_Message17"),
                        this.snapInfo.Volume.Name.Trim(),
                        this.snapInfo[SnapshotInfo.INFO_SSN].Trim(),
                        this.snapInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                        this.snapshotSetId);
                    // errorMessage takes the storage center's ErrorString, read right after the
                    // failed Pitc call.
                    this.errorMessage = storageCenter.ErrorString;
                }
            }
            catch(Exception e)
            {
                // If the exception came from snapInfo.Volume being null, the log message uses an
                // empty volume name.
                Logger.WriteEventError(CGalnorenVSSProvider.localeManager.GetString("PRV_Message17"),
                    this.snapInfo.Volume != null ? this.snapInfo.Volume.Name.Trim() : string.Empty,
                    this.snapInfo[SnapshotInfo.INFO_SSN].Trim(),
                    this.snapInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                    this.snapshotSetId);
                this.errorMessage = e.Message;
                Logger.WriteLog(e.ToString());
            }
            // Reached from both the false branch and the catch; only the success branch returns
            // before it.
            this.failed = true;
        }

        private void RunProcessRuleGroup(Object state)
        {
            try
            {
                this.snapInfo = null; //Doing this because the impl checks to see if it is a rulegroup or not.
                var winEvents = new List<String>();
                var volumeInfoStr = string.Empty;
                // Each item adds one tab-indented line. An item whose volume or fields throw is
                // left out of the list rather than stopping the request.
                foreach(var item in this.snapInfoItems)
                {
                    try
                    {
                        winEvents.Add(String.Format("\tVolume [{0}], SN [{1}], System [{2}]", item.Volume.Name.Trim(), item[SnapshotInfo.INFO_SSN].Trim(), item[SnapshotInfo.INFO_SYSNAME].Trim()));
                    }
                    catch {} //Don't care, just trying to log the volumes for the error message
                }

                // Example: two readable items give two lines joined by CRLF, passed as the last
                // argument of the localized message.
                volumeInfoStr = String.Join("\r\n",winEvents.ToArray());
                var createInfo = new Dictionary<String, String>();
                // Format "N" writes the set id as 32 hex digits without hyphens, so each
                // rule-group replay from one snapshot set carries the same application id.
                createInfo[PitcRuleGroupObject.ATTRIBUTE_AppIdStr] = this.snapshotSetId.ToString("N");
                if(this.ruleGroup.FreezePitc(this.storageCenter, createInfo))
                {
                    Logger.WriteEvent(CGalnorenVSSProvider.localeManager.GetString("PRV_Message77",this.ruleGroup.Index, this.ruleGroup.Name, this.snapshotSetId, volumeInfoStr));
                    this.failed = false;
                    return;
                }
                else
                {
                    Logger.WriteEventError(CGalnorenVSSProvider.localeManager.GetString("PRV_Message78",this.ruleGroup.Index, this.ruleGroup.Name, this.snapshotSetId, volumeInfoStr));
                    this.errorMessage = storageCenter.ErrorString;
                    // This branch sets failed itself and then also reaches the common failed =
                    // true below.
                    this.failed = true;
                }
            }
            catch(Exception e)
            {
                // This message is a fixed English string rather than a localized one, and it
                // leaves out the volume list.
                Logger.WriteEventError("VSS Snapshot PREPARED FAILED for RuleGroup [{0} - {1}], SnapshotSetID [{2}].",
                    this.ruleGroup.Index,
                    this.ruleGroup.Name,
                    this.snapshotSetId);
                this.errorMessage = e.Message;
                Logger.WriteLog(e.ToString());
            }
            this.failed = true;
        }
    }
}
