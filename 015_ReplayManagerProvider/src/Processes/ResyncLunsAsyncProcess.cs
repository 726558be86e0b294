/*
 * Resyncs a set of target volumes from their source volumes in parallel, with one worker thread
 * per LunResyncInfo, and exposes the combined outcome through the IVssAsync members of
 * VssAsyncProcess. The constructor starts a coordinating thread and blocks on the inherited event.
 * That thread starts the workers, waits for each to set its own start event, then releases the
 * constructor and joins all the workers. Each worker picks a source replay. It then either
 * attaches the replay to the target, when both share a replay history, or builds a view volume and
 * migrates it onto the target. Any worker failure sets OperationFailed, which decides the final
 * processHResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Galnoren.Common.Logging;
using StorageCenterAPI;
using StorageCenterAPI.CMM;
using StorageCenterAPI.Volume;
using StorageCenterAPI.Virtualization;


namespace ReplayManagerProvider.Processes
{
    class ResyncLunsAsyncProcess : VssAsyncProcess
    {
        #region Resync LUNS asynchronously

        /// <summary>
        /// Blocks until are is set. The coordinating thread sets it after all start events, and
        /// each worker also sets it when it ends. workerThread is the thread that Wait and Cancel
        /// later join.
        /// </summary>
        public ResyncLunsAsyncProcess(List<LunResyncInfo> lunResyncTasks)
        {
            Logger.WriteLog("Asynchronous resync lun process created.");
            this.workerThread = new Thread(new ParameterizedThreadStart(this.StartAllThreads));
            this.workerThread.Start(lunResyncTasks);
            this.are.WaitOne();
        }

        /// <summary>
        /// For each Lun that needs resyncing, create a new thread to perform the resync operation. Most of the work
        /// of this function is locking and signaling. It creates AutoResetEvents for each thread to wait on to
        /// synchronize the start of the threads. Once all of the threads are started the method signals the class that
        /// start up is complete and all threads are running. It then waits for the threads to finish and exits...
        /// </summary>
        /// <param name="parameter">List containing LUN Resync data. All LUNs in this list will be resynced.</param>
        private void StartAllThreads(Object parameter)
        {
            List<LunResyncInfo> tduList = parameter as List<LunResyncInfo>;

            // Holds this preset code until every worker has been joined, so a QueryStatus call
            // during the run reports it rather than 0.
            this.processHResult = 0x800423FF;

            List<WaitHandle> threadStartSignalList = new List<WaitHandle>(tduList.Count);
            List<Thread> threadList = new List<Thread>(tduList.Count);

            // Each worker receives its task paired with its own start event, combined into a
            // KeyValuePair because a ParameterizedThreadStart takes a single object.
            foreach (LunResyncInfo lunResync in tduList)
            {
                AutoResetEvent threadStartEvent = new AutoResetEvent(false);
                KeyValuePair<LunResyncInfo, AutoResetEvent> resyncInfo =
                    new KeyValuePair<LunResyncInfo, AutoResetEvent>(lunResync, threadStartEvent);
                Thread resyncThread = new Thread(new ParameterizedThreadStart(this.RunProcess));

                threadStartSignalList.Add(threadStartEvent);
                threadList.Add(resyncThread);

                resyncThread.Start(resyncInfo);
            }

            // Returns once every worker has set its start event. A worker that migrates sets it
            // when the migrate has started; the others set it only in their finally block, once
            // their work is done.
            if (!WaitHandle.WaitAll(threadStartSignalList.ToArray()))
                Logger.WriteLog("WaitAll failed to wait...");

            Logger.WriteLog("Resync: [{0}] Resync Processes started.", tduList.Count);

            // Releases the blocked constructor. The joins below keep this thread, and so
            // workerThread, alive until all workers end.
            this.are.Set();

            foreach(Thread t in threadList)
            {
                try
                {
                    // Only Join itself can throw into this catch; a worker's own exceptions are
                    // caught inside RunProcess.
                    t.Join();
                }
                catch (Exception e)
                {
                    this.OperationFailed = true;
                    Logger.WriteLog("Caught thread exception during resync: {0}", e.Message);
                }
            }

            // The final code depends only on OperationFailed. An exception caught inside a worker
            // sets it too, so that worker counts as a failure.
            if (this.OperationFailed)
            {
                // Example: three workers with one failure give VSS_E_PROVIDER_VETO, while three
                // successes give 0.
                this.processHResult = HRESULT.VSS_E_PROVIDER_VETO;
            }
            else
            {
                this.processHResult = 0x00000000;
            }

            Logger.WriteLog("Resync All threads finished. Result: {0}", this.processHResult);
        }

        /// <summary>
        /// Thread body for one LUN. Every early return marks OperationFailed. The finally block
        /// sets both this worker's start event and the shared are event on every exit.
        /// </summary>
        protected override void RunProcess(object startInfo)
        {
            KeyValuePair<LunResyncInfo, AutoResetEvent> resync = (KeyValuePair<LunResyncInfo, AutoResetEvent>)startInfo;
            LunResyncInfo lun = resync.Key;
            AutoResetEvent signal = resync.Value;

            try
            {
                Logger.WriteLog("Performing resync on volume index {0} to volume {1} on {2}.", lun.SourceVolumeIndex, lun.TargetVolumeIndex, lun.StorageCenter.Host);
                PITCObject pitc = null;
                VolumeObject sourceVol = null;
                VolumeObject targetVol = null;

                /*
                 * First Get the volumes...
                 */
                sourceVol = VolumeObject.Get(lun.StorageCenter, lun.SourceVolumeIndex);
                // A missing source or target volume ends this worker before any replay is taken.
                if (sourceVol == null)
                {
                    Logger.WriteEventError("Lun resync operation failed to locate source volume index {0}. Resync operation cannot continue.", lun.SourceVolumeIndex);
                    this.OperationFailed = true;
                    return;
                }

                targetVol = VolumeObject.Get(lun.StorageCenter, lun.TargetVolumeIndex);
                if (targetVol == null)
                {
                    Logger.WriteEventError("Lun resync operation failed to locate target volume index {0}. Resync operation cannot continue.", lun.TargetVolumeIndex);
                    this.OperationFailed = true;
                    return;
                }

                /*
                 * Now determine which Replay we want to use. If we have sourcepitc and sourcehistory from Replay Manager then we just need to get this replay. If we
                 * don't then we will have to take the Replay in which case we need to get the new Replay.
                 */
                if (lun.SourcePitc == 0 || lun.SourceHistory == 0)
                {
                    // Reached when either index is 0. For example, SourcePitc 7 with SourceHistory
                    // 0 ignores the 7. The lookup starts from the source volume's active replay in
                    // its replay history.
                    pitc = PITCObject.Get(lun.StorageCenter, sourceVol.SnapshotHistoryIndex, sourceVol.ActivePITCIndex);
                    if (pitc == null)
                    {
                        Logger.WriteEventError("Lun resync operation failed to locate source volume Replay information.");
                        this.OperationFailed = true;
                        return;
                    }

                    // A ParentIndex of 0 leads to a new replay being taken. Otherwise the parent
                    // of the active replay is used.
                    if (pitc.ParentIndex == 0)
                    {
                        Dictionary<String, String> pitcInfoDictionary = new Dictionary<string, string>(3);
                        pitcInfoDictionary.Add(VolumeObject.ATTRIBUTE_FreezePitcSource, "2");
                        pitcInfoDictionary.Add(VolumeObject.ATTRIBUTE_FreezePitcUserStr, "Resync Lun");
                        pitcInfoDictionary.Add(VolumeObject.ATTRIBUTE_FreezePitcTimeToLive, "0");
                        // The replay is requested with user string "Resync Lun" and time-to-live
                        // "0", and without an application id attribute.
                        if (!sourceVol.Pitc(lun.StorageCenter, pitcInfoDictionary))
                        {
                            Logger.WriteEventError("Error taking Replay of source volume during resync operation.\r\n\r\nError Details:\r\n{0}", lun.StorageCenter.ErrorString);
                            this.OperationFailed = true;
                            return;
                        }

                        // Re-reads the replay at the former active history and index, to get its
                        // state after the new replay was taken.
                        pitc = PITCObject.Get(lun.StorageCenter, pitc.History, pitc.Index);
                    }
                    else
                    {
                        pitc = PITCObject.Get(lun.StorageCenter, pitc.History, pitc.ParentIndex);
                    }

                    if (pitc == null)
                    {
                        Logger.WriteEventError("Lun resync operation failed to locate source volume Replay.");
                        this.OperationFailed = true;
                        return;
                    }
                }
                else
                {
                    pitc = PITCObject.Get(lun.StorageCenter, lun.SourceHistory, lun.SourcePitc);

                    if (pitc == null)
                    {
                        Logger.WriteEventError("Lun resync operation failed to locate source volume Replay information.");
                        this.OperationFailed = true;
                        return;
                    }
                }


                // A replay not yet in the Created state is replaced by the last entry GetBulk
                // returns for this source volume in that state. Which replay that is depends on
                // the order of the returned list.
                if (pitc.State != PITCState.Created)
                {
                    Dictionary<string, string> attribs = new Dictionary<string, string>(2);
                    attribs.Add(PITCObject.ATTRIBUTE_CreateVolumeIndex, sourceVol.Index.ToString());
                    // ToString("d") sends the enum's numeric value rather than its name.
                    attribs.Add(PITCObject.ATTRIBUTE_State, PITCState.Created.ToString("d"));

                    List<PITCObject> pitcList = PITCObject.GetBulk(lun.StorageCenter, attribs);
                    if (pitcList == null || pitcList.Count == 0)
                    {
                        Logger.WriteEventError("Lun resync operation failed to locate new Replay for source volume.");
                        this.OperationFailed = true;
                        return;
                    }

                    pitc = pitcList[pitcList.Count - 1];
                }

                /*
                 * Check to see if the Replay is in the same Replay History as the target volume. If so simply attach it, if not then create a
                 * view volume from the replay so we can migrate it.
                 */
                if (pitc.History == targetVol.SnapshotHistoryIndex)
                {
                    // Same history as the target: the replay is attached directly, with no view or
                    // migration. This path sets its start event only in finally.
                    if (!targetVol.AttachPITC(lun.StorageCenter, pitc.Index))
                    {
                        Logger.WriteEventError("Lun resync encountered a error attaching the the snapshot Replay.\r\n\r\nError Details:\r\n{0}", lun.StorageCenter.ErrorString);
                        this.OperationFailed = true;
                        return;
                    }
                }
                else
                {
                    // Different history: a view volume is made from the replay and then migrated
                    // onto the target.
                    PITCObject viewPitc = pitc.CreateViewEx(lun.StorageCenter);
                    if (viewPitc == null)
                    {
                        Logger.WriteEventError("Lun resync encountered a error creating a new view volume.\r\n\r\nError Details:\r\n{0}", lun.StorageCenter.ErrorString);
                        this.OperationFailed = true;
                        return;
                    }

                    Logger.WriteLog("Created new view volume.");

                    VolumeObject viewVol = VolumeObject.Get(lun.StorageCenter, viewPitc.ViewVolumeIndex);
                    if (viewVol == null)
                    {
                        Logger.WriteEventError("Error getting view volume during lun resync operation.");
                        this.OperationFailed = true;
                        return;
                    }

                    // The view takes over the target's name and folder, and the target is renamed.
                    // For example, target "Data" becomes "Pre-resync Data" while the view is named
                    // "Data".
                    viewVol.Name = targetVol.Name;
                    viewVol.ParentFolder = targetVol.ParentFolder;
                    viewVol.ModifyObject(lun.StorageCenter);

                    targetVol.Name = String.Format("Pre-resync {0}", targetVol.Name);
                    targetVol.ModifyObject(lun.StorageCenter);

                    // Source of the migrate is the view volume and destination is the renamed
                    // target, run at high priority.
                    CMMObject cmm = CMMObject.Create(lun.StorageCenter, viewVol.Index, targetVol.Index, CMMType.Migrate, CMMPriority.High, true, false, false);
                    if (cmm == null)
                    {
                        Logger.WriteEventError("Error creating Migrate operation to swap the volumes.\r\n\r\nError Message:\r\n{0}", lun.StorageCenter.ErrorString);
                        this.OperationFailed = true;
                        return;
                    }
                    Logger.WriteLog("Created {0}", cmm.ToString());

                    // These three options reach the storage center only through the ModifyObject
                    // call below, which must succeed before Start is called.
                    cmm.CopyHistory = true;
                    cmm.MaintainActivePitc = false;
                    cmm.IgnoreSizeMismatch = true;
                    if (!cmm.ModifyObject(lun.StorageCenter))
                    {
                        Logger.WriteLog("Error setting Migrate operation values.\r\n\r\nError Message:\r\n{0}", lun.StorageCenter.ErrorString);
                        this.OperationFailed = true;
                        return;
                    }

                    if (!cmm.Start(lun.StorageCenter))
                    {
                        Logger.WriteLog("Error starting Migrate operation to perform resync swap.\r\n\r\nError Message:\r\n{0}", lun.StorageCenter.ErrorString);
                        this.OperationFailed = true;
                        return;
                    }

                    // Signals the coordinator once the migrate is running, so WaitAll does not
                    // wait for the copy to finish. The polling below still keeps this worker alive
                    // until the join.
                    signal.Set();

                    // Polls every 500 ms until the migrate reports Suspended. Error or
                    // ErrorNoRetry fail the worker, and a null refetch stops the polling.
                    while (cmm != null && cmm.State != CMMState.Suspended)
                    {
                        cmm = CMMObject.Get(lun.StorageCenter, cmm.Index);
                        if (cmm == null)
                        {
                            Logger.WriteLog("Refetch of CMM returned null");
                            break;
                        }

                        Logger.WriteLog("CMM status is {0}", cmm.State);
                        Thread.Sleep(500);

                        if (cmm.State == CMMState.Error || cmm.State == CMMState.ErrorNoRetry)
                        {
                            Logger.WriteEventError("The Migrate operation to perform the LUN resync failed. The volume may no longer be in a usable state. Check the status of the source and target volumes using the Storage Center interface.");
                            this.OperationFailed = true;
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with its full text and counted as a failure.
                Logger.WriteEventError("Error Resyncing: {0}", e);
                this.OperationFailed = true;
            }
            finally
            {
                Logger.WriteLog("resync Completed successfully on volume index {0} to volume {1} on {2}.", lun.SourceVolumeIndex, lun.TargetVolumeIndex, lun.StorageCenter.Host);
                // Setting the start event here covers every path that returned before a migrate
                // started, so WaitAll in StartAllThreads cannot block on this worker.
                signal.Set();
                this.are.Set();
            }
        }
        #endregion
    }
}
