/*
 * Prepares volumes for a replay, either a single volume or a whole rule group, and marks the
 * affected SnapshotInfo objects as prepared when the storage center accepts. RunProcess dispatches
 * on whether a rule group was supplied. The single-volume path may first resolve the volume by
 * index. It stores that volume and the connection on the SnapshotInfo so later steps can reuse
 * them. Results go into the inherited failed and errorMessage fields, and the inherited wait
 * handle is signalled when either path ends.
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
    public class PreCommitSnapshotProcess : ProviderProcess
    {
        private StorageCenter storageCenter;
        private Guid snapshotSetId;
        /// <summary>
        /// Shared with the caller and written to: Volume, Connection and Prepared are set on it
        /// here.
        /// </summary>
        private SnapshotInfo snapshotInfo;
        /// <summary>
        /// Only consulted when snapshotInfo.Volume is null, to fetch the volume from the storage
        /// center.
        /// </summary>
        private uint volumeIndex;
        private PitcRuleGroupObject ruleGroup;
        IEnumerable<SnapshotInfo> snapInfoItems;

        public PreCommitSnapshotProcess(StorageCenter storageCenter, SnapshotInfo snapInfo, Guid snapId, uint volumeIndex)
        {
            this.storageCenter = storageCenter;
            this.snapshotInfo = snapInfo;
            this.snapshotSetId = snapId;
            this.volumeIndex = volumeIndex;
        }

        /// <summary>
        /// Rule-group form; snapshotInfo is never set by this constructor. RunProcess takes the
        /// rule-group path only when ruleGroup is non-null.
        /// </summary>
        public PreCommitSnapshotProcess(StorageCenter storageCenter, IEnumerable<SnapshotInfo> snapInfoItems, Guid snapId, PitcRuleGroupObject ruleGroup)
        {
            this.storageCenter = storageCenter;
            this.snapInfoItems = snapInfoItems;
            this.snapshotSetId = snapId;
            this.ruleGroup = ruleGroup;
        }

        public override void RunProcess(object state)
        {
            try
            {
                // Unlike CreateSnapshotProcess, which tests its SnapshotInfo, the choice here
                // depends on ruleGroup.
                if(ruleGroup == null)
                    this.RunProcessSingleVolume();
                else
                    this.RunProcessRuleGroup();
            }
            finally
            {
                this.are.Set();
            }
        }

        private void RunProcessSingleVolume()
        {
            try
            {
                // The volume is looked up by volumeIndex only when the caller has not already
                // attached one.
                if(this.snapshotInfo.Volume == null)
                {
                    VolumeObject target = VolumeObject.Get(this.storageCenter, this.volumeIndex);
                    if(target == null)
                    {
                        Logger.WriteEventError(CGalnorenVSSProvider.localeManager.GetString("PRV_Message9"),
                            this.snapshotInfo[SnapshotInfo.INFO_VOL].Trim(),
                            this.snapshotInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                            this.snapshotSetId,
                            this.storageCenter.ErrorString);
                        this.failed = false;
                        return;
                    }
                    // Stored back on the shared SnapshotInfo, so a later step that reads Volume
                    // finds it without another lookup.
                    this.snapshotInfo.Volume = target;
                }

                // The connection is recorded on the SnapshotInfo whatever the outcome of the
                // prepare call.
                this.snapshotInfo.Connection = this.storageCenter;
                if(this.snapshotInfo.Volume.PreparePitc(this.storageCenter))
                {
                    // Prepared is set only on success; a failed prepare leaves its earlier value
                    // unchanged.
                    this.snapshotInfo.Prepared = true;
                    Logger.WriteEvent(CGalnorenVSSProvider.localeManager.GetString("PRV_Message12"),
                        this.snapshotInfo.Volume.Name.Trim(),
                        this.snapshotInfo[SnapshotInfo.INFO_SSN].Trim(),
                        this.snapshotInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                        this.snapshotSetId);
                    failed = false;
                }
                else
                {
                    Logger.WriteEventError(CGalnorenVSSProvider.localeManager.GetString("PRV_Message13"),
                        this.snapshotInfo.Volume.Name.Trim(),
                        this.snapshotInfo[SnapshotInfo.INFO_SSN].Trim(),
                        this.snapshotInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                        this.snapshotSetId);
                    this.errorMessage = storageCenter.ErrorString;
                    failed = true;
                }
            }
            catch(Exception e)
            {
                // Handles both a null Volume and a null Name so the failure can still be logged.
                // For example, an exception from VolumeObject.Get leaves Volume null, and the log
                // shows an empty name.
                var volumeName = (this.snapshotInfo.Volume == null ? String.Empty : this.snapshotInfo.Volume.Name) ?? String.Empty;
                Logger.WriteEventError(CGalnorenVSSProvider.localeManager.GetString("PRV_Message17"),
                    volumeName.Trim(),
                    this.snapshotInfo[SnapshotInfo.INFO_SSN].Trim(),
                    this.snapshotInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                    this.snapshotSetId);
                this.errorMessage = e.Message;
                Logger.WriteLog(e.ToString());
                failed = true;
            }
        }

        private void RunProcessRuleGroup()
        {
            try
            {
                // snapInfoItems is enumerated three times in this method. The Connection and
                // Prepared values persist only if each pass yields the same objects, as a list or
                // array does.
                foreach(var item in this.snapInfoItems)
                    item.Connection = this.storageCenter;

                var winEvents = new List<String>();
                var volumeInfoStr = string.Empty;
                // Builds the volume list the same way as the create process: items whose details
                // throw are left out of the log text.
                foreach(var item in this.snapInfoItems)
                {
                    try
                    {
                        winEvents.Add(String.Format("\tVolume [{0}], SN [{1}], System [{2}]", item.Volume.Name.Trim(), item[SnapshotInfo.INFO_SSN].Trim(), item[SnapshotInfo.INFO_SYSNAME].Trim()));
                    }
                    catch {} //Don't care, just trying to log the volumes for the error message
                }

                volumeInfoStr = String.Join("\r\n",winEvents.ToArray());
                // One prepare call covers the whole group; the individual volumes are not prepared
                // separately.
                if(ruleGroup.PreparePitc(this.storageCenter))
                {
                    // Success is applied to every item, since the group is prepared as a unit.
                    foreach(var item in snapInfoItems)
                        item.Prepared = true;
                    Logger.WriteEvent(CGalnorenVSSProvider.localeManager.GetString("PRV_Message79",this.ruleGroup.Index, this.ruleGroup.Name, this.snapshotSetId, volumeInfoStr));
                    failed = false;
                }
                else
                {
                    Logger.WriteEventError(CGalnorenVSSProvider.localeManager.GetString("PRV_Message80",this.ruleGroup.Index, this.ruleGroup.Name, this.snapshotSetId, volumeInfoStr));
                    this.errorMessage = storageCenter.ErrorString;
                    failed = true;
                }
            }
            catch(Exception e)
            {
                // The fixed English text is used here, while the rule-group messages above are
                // localized.
                Logger.WriteEventError("VSS Snapshot PREPARED FAILED for RuleGroup [{0} - {1}], SnapshotSetID [{2}].",
                    ruleGroup.Index,
                    ruleGroup.Name,
                    this.snapshotSetId);
                this.errorMessage = e.Message;
                Logger.WriteLog(e.ToString());
                failed = true;
            }
        }
    }
}
