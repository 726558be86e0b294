/*
 * Drives the Windows Volume Shadow Copy Service as a requestor for backup sets. It creates
 * hardware snapshot sets and records them as restore points, and it later restores, resyncs,
 * imports, exposes, unexposes, breaks, masks, reverts and deletes them. Every operation first
 * creates and initializes an IVssBackupComponents object held in pBackupComponents, and
 * bRequestorInitialized makes one instance initialize only once. A backup runs
 * InitializeForBackup, GatherWriterMetadata, GatherVolumeInfo, CreateSnapshotSet and
 * BackupComplete in that order, and the extension picks the writers and components. Most public
 * operations serialize on a static lock and report through ReportLog, which writes to the log and
 * to the restore point or backup set report.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;

using MsStorLib.VSS;
using MsStorLib.VSS.Interfaces;
using MsStorLib.VSS.Structures;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using ReplayManagerUtil;
using StorageCenterAPI.Virtualization;
using StorageCenterAPI.Volume;
using ReplayManagerLib.VSS;
using ReplayManagerRequestor.Common;
using ReplayManagerLib.Communication;
using Galnoren.Common.Logging;
using BackupResult = ReplayManagerRequestor.ReplayManagerExtension.BackupResult;

namespace ReplayManagerRequestor
{
	public partial class VSSRequestor
	{
		/// <summary>
		/// Fallback length for a PITC user string when the Storage Center cannot report its own
		/// maximum. In that case SetSnapshotVolumeNames truncates the backup set description to
		/// this many characters.
		/// </summary>
		private const int DEFAULT_DESC_LENGTH = 32;
		private const int APM_RM_FEATURE_NUMBER = 64;
		/// <summary>
		/// Limit on the size of volumesNamesList, checked in GatherVolumeInfo before another volume
		/// name is added.
		/// </summary>
		private const uint MAX_VOL_NUMBER = 64u;

		/// <summary>
		/// Size of the StringBuilder and unmanaged buffers that receive volume path and volume GUID
		/// names from the Win32 and cluster calls.
		/// </summary>
		private const uint VOLUME_PATH_BUFFER_LENGTH = 1024u;
		/// <summary>
		/// Grace period in days. CreateSnapshotSet grades licensing per Storage Center only when
		/// the general license check fails and the product has been installed for longer than this.
		/// Before that, every restore point is marked fully licensed.
		/// </summary>
		private const int REQUIRE_LICENSE_AFTER_DAYS_INSTALLED = 30;

		/// <summary>
		/// HRESULT values compared against VSS return codes. Because they are held as uint, the E_
		/// codes carry the high bit and compare as larger than any success code, and
		/// ImportSnapshotSet relies on that ordering.
		/// </summary>
		private const uint VSS_S_OK = 0u;
		private const uint VSS_S_FALSE = 1u;
		private const uint VSS_S_ASYNC_FINISHED = 0x0004230Au;
		private const uint VSS_S_ASYNC_CANCELLED = 0x0004230Bu;
		private const uint VSS_E_OBJECT_NOT_FOUND = 0x80042308u;
		private const uint VSS_E_VOLUME_NOT_SUPPORTED = 0x8004230Cu;
		private const uint VSS_E_OBJECT_ALREADY_EXISTS = 0x8004230Du;
		private const uint VSS_E_VOLUME_IN_USE = 0x8004231Du;
		private const uint VSS_E_REVERT_IN_PROGRESS = 0x80042325u;
		/// <summary>
		/// Writer failure code that GatherWriterStatus leaves out of its failure handling for
		/// volume-based backup sets.
		/// </summary>
		private const uint VSS_E_WRITER_GEN_TIMEOUT = 0x80042336u;

		/// <summary>
		/// Writers reported by the live system at the last metadata gather. A backup marks the
		/// chosen writers and components as included on these objects. A restore compares them with
		/// the saved writers in writerListForRestore to redirect file paths.
		/// </summary>
		public List<ReplayManagerCommon.VSS.VssWriter> WritersMetadata { get; private set; }
		/// <summary>
		/// Passed to SetBackupState. Both initialize methods set it to true before it is used.
		/// </summary>
		private bool bBootableSystemState;
		/// <summary>
		/// Set once pBackupComponents has been created and initialized. While it is set, every
		/// initialize method returns at once and reuses the existing object, so an instance
		/// performs only one initialization. InitializeForRestore clears it when no saved writer
		/// could be rebuilt.
		/// </summary>
		private bool bRequestorInitialized;
		/// <summary>
		/// Turns on component selection in SetBackupState. It also gates the per-component
		/// SetBackupSucceeded notifications in BackupComplete.
		/// </summary>
		private bool bComponentSelectionEnabled;
		/// <summary>
		/// Backup set of the current operation, recorded by the initialize methods.
		/// GatherWriterStatus reads its VolumeBasedBackup flag, so an initialize method must run
		/// before writer status is gathered.
		/// </summary>
		private BackupSet backupDefinition;
        /// <summary>
        /// Volume names for the snapshot set. GatherVolumeInfo only ever adds to this list.
        /// PrepareCsvVolumesBackupState swaps in renamed CSV volumes, and CreateSnapshotSet adds
        /// each entry to the VSS snapshot set.
        /// </summary>
        private List<string> volumesNamesList;
		/// <summary>
		/// Writers rebuilt from the writer metadata documents saved with the restore point.
		/// InitializeForRestore fills it, and the restore steps select, exclude and redirect
		/// components on these objects.
		/// </summary>
		private List<ReplayManagerCommon.VSS.VssWriter> writerListForRestore;       
		/// <summary>
		/// VSS backup components object for the current operation. The initialize methods create
		/// it, and most private steps use it. GenerateNewWriterDoc replaces it with its own object
		/// and sets the field back to null when it finishes.
		/// </summary>
		private IVssBackupComponents pBackupComponents;

		/// <summary>
		/// Snapshot properties keyed by snapshot ID. RetrieveSnapshotRestoreInfo refills it before
		/// a restore, and PerformFileRestore hands it to the extension's RestoreFiles.
		/// </summary>
		private Dictionary<Guid, VSS_SNAPSHOT_PROP> snapshotProperties = new Dictionary<Guid, VSS_SNAPSHOT_PROP>(0);
		/// <summary>
		/// Extension that decides which writers and components belong to a backup set, checks
		/// backups and restores, and restores the files. It is null for instances built with the
		/// parameterless constructor.
		/// </summary>
		private ReplayManagerExtension extension;

		/// <summary>
		/// Static, so the operations that lock on it are serialized across every instance in the
		/// process, not only within one object.
		/// </summary>
		private static object lockObj = new object();

		[DllImport("ole32.dll", EntryPoint = "CoCreateInstance")]
		private static extern uint CoCreateInstance(ref Guid rclsid, [MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, uint dwClsContext, ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

		/// <summary>
		/// Win32 lookup from a mount point to its volume GUID name.
		/// GetUniqueVolumeNameForMountPoint calls it twice to reach the unique volume name.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetVolumeNameForVolumeMountPoint", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool GetVolumeNameForVolumeMountPointNative([MarshalAs(UnmanagedType.LPTStr)] string volumeMountPoint, [Out] StringBuilder volumeName, uint bufferLength);

		/// <summary>
		/// Asks VSS whether a revert must be blocked on a volume. RevertSnapshot skips any volume
		/// for which it reports a block.
		/// </summary>
		[DllImport("vssapi.dll", EntryPoint = "ShouldBlockRevert", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern uint ShouldBlockRevertNative([MarshalAs(UnmanagedType.LPTStr)] string wszVolumeName, [MarshalAs(UnmanagedType.Bool)] ref bool pbBlock);

		/// <summary>
		/// Imported by ordinal rather than by name. It supplies the IVssBackupComponents object
		/// from which every initialize method and GetBackupComponents start.
		/// </summary>
		[DllImport("vssapi.dll", EntryPoint = "#14")]
		private static extern uint CreateVssBackupComponentsNative(out IVssBackupComponents ppBackup);

		/// <summary>
		/// Also imported by ordinal. It turns one saved writer metadata XML document into an
		/// examine-metadata object, so InitializeForRestore can rebuild a writer from it.
		/// </summary>
		[DllImport("vssapi.dll", EntryPoint = "#15")]
		private static extern uint CreateVssExamineWriterMetadataNative([MarshalAs(UnmanagedType.BStr)] string bstrXML, out IntPtr ppMetadata);

		/// <summary>
		/// Lists the mount paths of a volume GUID name. CreateSnapshotSet uses it to record where
		/// each snapshotted volume was mounted.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetVolumePathNamesForVolumeName", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool GetVolumePathNamesForVolumeNameNative([MarshalAs(UnmanagedType.LPTStr)] string volumeName, [Out] StringBuilder volumePathNames, uint buffLen, ref uint retLen);

		[DllImport("vssapi.dll", EntryPoint = "VssFreeSnapshotProperties", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern void VssFreeSnapshotProperties(VSS_SNAPSHOT_PROP pProp);

        /// <summary>
        /// Instances built this way have no extension. They suit only operations that never call
        /// it, such as the fast delete, import and VSS delete paths that RemoveFailedRestorePoints
        /// drives.
        /// </summary>
        public VSSRequestor()
        {
			WritersMetadata = new List<ReplayManagerCommon.VSS.VssWriter>();
            volumesNamesList = new List<string>();
			writerListForRestore = new List<ReplayManagerCommon.VSS.VssWriter>();
        }

        /// <summary>
        /// Constructor for backup and restore work. Writer matching, volume gathering, verification
        /// and file restore all go through the given extension.
        /// </summary>
        public VSSRequestor(ReplayManagerExtension extension) : this()
        {
            this.extension = extension;
        }


		/// <summary>
		/// For RM2.0, a backup set that has a component info called "Transported backupset" cannot
		/// support backup.  Restore is OK.  Expose and unexpose is OK.  Mask/Umask/Break is OK.
		/// Even delete is OK.
		/// </summary>
		/// <param name="backupSet"></param>
		/// <returns>true if the backup set is OK to back up</returns>
		private bool ValidateTransportedBackupSetComponentInfo(BackupSet backupSet)
		{
			// Only a single component whose display name is exactly that text is refused. Zero
			// components, several components or any other name pass.
			IList<ComponentInfo> components = this.extension.GetComponentList(backupSet);
			if (components.Count == 1 && components[0].DisplayName == "Transported Backupset")
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// Runs a VSS backup of the components selected in the backup set and records the result in a new restore point.
        /// </summary>
        /// <param name="backupSet">The backup set to back up</param>
        /// <returns>the restore point created for this backup</returns>
		public RestorePoint RunVSSBackup(BackupSet backupSet, ReplayManagerExtension extension, IProgressReporter progressReporter)
        {
            // Stays Failed unless the post-backup check runs and returns another result.
            BackupResult backupResult = BackupResult.Failed;
            // Serializes the backup with every other operation that takes the static lockObj, on
            // any instance.
            lock (lockObj)
			{
				bool snapshotCreated = false;
				RestorePoint restorePoint = null;
				try
				{
					// The restore point gets a temporary ID here. CreateSnapshotSet later renames
					// it to the VSS snapshot set ID, and the delete, break and mask paths then
					// pass RestorePointID to VSS as that set ID.
					restorePoint = backupSet.CreateNewRestorePoint(Guid.NewGuid());
					restorePoint.ExtensionOptions = backupSet.ExtensionOptions;
					restorePoint.BackupState = BackupStatus.BackupInProgress;

					// Saved as BackupInProgress before any VSS work starts, so the record exists
					// even if a later step throws.
					restorePoint.Save();

					// remove failed previous restore points before starting backup
					RemoveFailedRestorePoints(backupSet, progressReporter);

					// Kept so the creation time can be set back to the moment the backup began
					// once CreateSnapshotSet has run.
					DateTime startTime = DateTime.Now;
					restorePoint.CreateTimeStamp = startTime;

					// progressReporter is called here and in other places without a null check, so
					// this method needs a non-null reporter, even though some branches test it for
					// null.
					progressReporter.IncrementProgress("Initializing for backup...");

					// A transported backup set stops here with a Failed restore point before any
					// VSS object is created.
					if (!this.ValidateTransportedBackupSetComponentInfo(backupSet))
					{
						ReportLog(backupSet, restorePoint, "=========================== VSS Backup Failed ====================================");
						ReportLog(backupSet, restorePoint, " Completion status : backup not supported for this backup set because it was transported from another server.");
						progressReporter.FailureReason = "This Backup Set was migrated from another Server, Expose is supported but Backup is not.";
						restorePoint.CompleteTimeStamp = DateTime.Now;
						restorePoint.BackupState = BackupStatus.Failed;
						restorePoint.Save();
						return restorePoint;
					}

					// The context is not set during initialization, because transportability is
					// only settled after the writer metadata has been read and checked for SMB
					// shares below.
					if (InitializeForBackup(backupSet, restorePoint, false))
					{
						try
						{
							progressReporter.IncrementProgress("Gathering writer information...");
							// Refreshes WritersMetadata from the live system.
							// CheckForSMBComponents and GatherVolumeInfo below both read it.
							if (GatherWriterMetadata(null, null))
							{
								restorePoint.Transportable = backupSet.Transportable;
								// On Windows Server 2012 and later, a selected component with
								// files on a UNC share forces a non-transportable restore point.
								if (WindowsUtil.IsWindows2012Up() && CheckForSMBComponents(backupSet))
								{
									restorePoint.Transportable = false;
									Logger.WriteLog("Creating Non-Transportable RestorePoint");
								}

								// Sets the VSS context to match the transportability just decided.
								// A failure returns at once, so BackupComplete and the cleanup
								// delete are skipped.
								if (!SetBackupContext(backupSet, restorePoint, restorePoint.Transportable))
								{
									if (progressReporter != null && restorePoint != null)
									{
										// Hands the restore point ID to the reporter before the
										// early return, as each failure branch here does once a
										// restore point exists.
										progressReporter.RestorePointId = restorePoint.RestorePointID;
									}

									ReportLog(backupSet, restorePoint, "=========================== VSS Backup Failed ====================================");
									ReportLog(backupSet, restorePoint, " Completion status : failed to initialize");
									restorePoint.Save();
									return restorePoint;
								}

								progressReporter.IncrementProgress("Getting volume information...");
								// Fills volumesNamesList and adds the included components to the
								// VSS backup. CreateSnapshotSet needs both.
								if (GatherVolumeInfo(backupSet))
								{
									progressReporter.IncrementProgress("Waiting for snapshot creation process to complete...");
									// Passed by ref because CreateSnapshotSet creates the restore
									// point itself when given null. It also renames the restore
									// point to the snapshot set ID.
									snapshotCreated = CreateSnapshotSet(backupSet, ref restorePoint, extension);
									if (progressReporter != null && restorePoint != null)
									{
										progressReporter.RestorePointId = restorePoint.RestorePointID;
									}

									// FailureReason points the user to the report. The branch does
									// not return, because the state check below decides the
									// outcome.
									if (!snapshotCreated)
									{
										progressReporter.FailureReason = "See restore point report for more information.";
									}

									restorePoint.CreateTimeStamp = startTime;

									// The restore point's state, not the return value, decides
									// whether post-backup work runs. Each failing path in
									// CreateSnapshotSet marks the restore point Failed.
									if (restorePoint.BackupState != BackupStatus.Failed)
									{
										snapshotCreated = true;
										// Names the new Storage Center volumes or PITCs after the
										// backup set description.
										SetSnapshotVolumeNames(restorePoint, backupSet);                                    

										// Run Post backup verification.
										progressReporter.IncrementProgress("Running post backup verification...");
										// The extension's verification result sets Verified and
										// VerificationResult. Failed or Missing also fails the
										// whole backup through snapshotCreated.
										backupResult = extension.PostBackupCheck(backupSet, restorePoint);

										AddExtensionLogsToReport(backupSet, restorePoint, extension);

										ReportLog(restorePoint, "=========================== VSS Verification Complete ====================================");
										if (backupResult == BackupResult.OK)
										{
											restorePoint.Verified = true;
										}
										else
										{
											restorePoint.Verified = false;
										}

										// OK maps to Success. NotVerified and any unlisted result
										// map to NotVerified. Failed or Missing maps to Failed and
										// also marks the snapshot as not created, so
										// post-processing fails the backup.
										if ( backupResult == BackupResult.OK )
										{
											restorePoint.VerificationResult = ReplayManagerAPI.Extension.VerificationState.Success;
											ReportLog(restorePoint, " Completion status : success");
										}
										else if (backupResult == BackupResult.NotVerified)
										{
											restorePoint.VerificationResult = ReplayManagerAPI.Extension.VerificationState.NotVerified;
											ReportLog(restorePoint, " Unable to perform verification");
										}
										else if ((backupResult == BackupResult.Failed) || (backupResult == BackupResult.Missing))
										{
											restorePoint.VerificationResult = ReplayManagerAPI.Extension.VerificationState.Failed;
											ReportLog(restorePoint, " Completion status : verification failed");
											progressReporter.FailureReason = "Verification failed.";
											snapshotCreated = false;
										}
										else 
										{
											restorePoint.VerificationResult = ReplayManagerAPI.Extension.VerificationState.NotVerified;
										}                                       


										// if any exposed shadow copies, query properties to get device path name used
										foreach (Snapshot snapshot in restorePoint.Snapshots)
										{
											// Only snapshots of UNC sources take ExposedMountPoint
											// from VSS here. RunVSSExpose later reports this path
											// instead of exposing such snapshots, and
											// IsRestorePointAllSMB tests it.
											if (WindowsUtil.IsUNCPath(snapshot.SourceMountPoint))
											{
												VSS_SNAPSHOT_PROP prop = new VSS_SNAPSHOT_PROP();
												// A non-zero result or an empty device object name
												// leaves ExposedMountPoint unchanged.
												uint returnVal = pBackupComponents.GetSnapshotProperties(snapshot.SnapshotID, prop);
												if (returnVal == 0 && !string.IsNullOrEmpty(prop.m_pwszSnapshotDeviceObject))
												{
													snapshot.ExposedMountPoint = prop.m_pwszSnapshotDeviceObject;
												}
											}
										}
									}

                                    if (restorePoint != null)
                                    {
                                        // The completion time is stamped and saved before
                                        // post-processing, which stamps it again whatever the
                                        // outcome.
                                        restorePoint.CompleteTimeStamp = DateTime.Now;
                                        restorePoint.Save();
                                    }
								}
								else
								{
									// Unlike the writer metadata failure below, this branch
									// returns at once and never reaches BackupComplete or the
									// cleanup delete.
									if (progressReporter != null && restorePoint != null)
									{
										progressReporter.RestorePointId = restorePoint.RestorePointID;
									}

									AddExtensionLogsToReport(backupSet, restorePoint, extension);
									ReportLog(backupSet, restorePoint, "=========================== VSS Backup Failed ====================================");
									ReportLog(backupSet, restorePoint, " Completion status : failed on gather volume info");
									progressReporter.FailureReason = "Failed to gather volume information.";

									restorePoint.CompleteTimeStamp = DateTime.Now;
									restorePoint.BackupState = BackupStatus.Failed;
									restorePoint.Save();
									return restorePoint;
								}
							}
							else
							{
								// This branch does not return. It falls through to the
								// post-processing block, where BackupComplete is told the snapshot
								// was not created and the restore point's snapshots are deleted
								// with its entry kept.
								if (progressReporter != null && restorePoint != null)
								{
									progressReporter.RestorePointId = restorePoint.RestorePointID;
								}

								ReportLog(backupSet, restorePoint, "=========================== VSS Backup Failed ====================================");
								ReportLog(backupSet, restorePoint, " Completion status : failed on Gather Writer Metadata");
								progressReporter.FailureReason = "Failed to gather writer metadata.";

								restorePoint.CompleteTimeStamp = DateTime.Now;
								restorePoint.BackupState = BackupStatus.Failed;
								restorePoint.Save();
							}
						}
						catch (Exception ex)
						{
							// Exceptions from the VSS steps also fall through to post-processing,
							// so writers are still notified and the snapshot set is still deleted.
							ReportLog(backupSet, restorePoint, "Exception generated during [Snapshot Create]: {0}", ex);
							restorePoint.BackupState = BackupStatus.Failed;
							restorePoint.Save();
						}

                                               
						if (restorePoint != null)
						{
							progressReporter.IncrementProgress("Running post backup processing...");
							// The single & makes BackupComplete run even when snapshotCreated is
							// false, so writers always receive the outcome. Success needs both
							// values to be true.
							if (BackupComplete(restorePoint, snapshotCreated) & snapshotCreated)
							{
								restorePoint.BackupState = BackupStatus.Successful; 
							}
							else
							{
								restorePoint.BackupState = BackupStatus.Failed;
							}

							restorePoint.Save();

							if (restorePoint.BackupState == BackupStatus.Successful)
							{
								ReportLog(restorePoint, "=========================== VSS Backup Completed ====================================");
								ReportLog(restorePoint, " Completion status : success ");
								restorePoint.CompleteTimeStamp = DateTime.Now;
								restorePoint.Save();
								
								// Only transportable restore points are announced to the other
								// cluster nodes here.
								if (restorePoint.Transportable)
								{
									ClusterSync.NotifyNodesRestorePoint(restorePoint.LastModified);
								}
							}
							else
							{
								ReportLog(restorePoint, "=========================== VSS Backup Failed ====================================");
								ReportLog(restorePoint, " Completion status : failed backup complete, Restore Point is null");
								restorePoint.CompleteTimeStamp = DateTime.Now;
								restorePoint.BackupState = BackupStatus.Failed;
								restorePoint.Save();

								// keepEntry is true, so the snapshots are removed but the Failed
								// record stays for the report. The next backup's call to
								// RemoveFailedRestorePoints selects such Failed records.
								RunVSSDelete(backupSet, restorePoint, true);
							}
						}
						else
						{                            
							ReportLog(backupSet, restorePoint, "=========================== VSS Backup Failed ====================================");
							ReportLog(backupSet, restorePoint, " Completion status : failed backup complete");
						}

						

						return restorePoint;
					}
					else
					{
						// Initialization failed, so the restore point is returned without a VSS
						// snapshot set ever being started.
						if (progressReporter != null && restorePoint != null)
						{
							progressReporter.RestorePointId = restorePoint.RestorePointID;
						}

						ReportLog(backupSet, restorePoint, "=========================== VSS Backup Failed ====================================");
						ReportLog(backupSet, restorePoint, " Completion status : failed to initialize");
					}
				}
				catch (Exception ex)
				{
					// Any exception outside the inner block lands here, including one from
					// CreateNewRestorePoint. restorePoint may then be null, and it is returned as
					// it is.
					if (progressReporter != null && restorePoint != null)
					{
						progressReporter.RestorePointId = restorePoint.RestorePointID;
					}

					ReportLog(backupSet, restorePoint, "=========================== VSS Backup Failed ====================================");
					ReportLog(backupSet, restorePoint, "Exception generated during [Snapshot Create]: {0}", ex);
				}

				return restorePoint;
			}
        }


        /// <summary>
        /// Returns true as soon as one selected component of a matching writer lists a file
        /// descriptor on a UNC path. It reads WritersMetadata, so it must run after
        /// GatherWriterMetadata.
        /// </summary>
        private bool CheckForSMBComponents(BackupSet backupSet)
        {
            foreach (ReplayManagerCommon.VSS.VssWriter writer in WritersMetadata)
            {
                if (extension.IsMatchingWriter(writer))
                {
                    foreach(ReplayManagerCommon.VSS.VssComponent component in writer.Components)
                    {
                        foreach(ComponentInfo backupComponent in backupSet.SelectedComponents)
                        {
                            if(extension.IsMatchingComponent(writer, backupComponent, component))
                            {
                                foreach (ReplayManagerCommon.VSS.VssFileDescriptor descriptor in component.Descriptors)
                                {
                                    if (WindowsUtil.IsUNCPath(descriptor.Path))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

	
		/// <summary>
		/// Add logs from the extension to the reports
		/// </summary>
		/// <param name="backupSet"></param>
		/// <param name="restorePoint"></param>
		private static void AddExtensionLogsToReport(BackupSet backupSet, RestorePoint restorePoint, ReplayManagerExtension extension)
		{
			// Copies every extra log line the extension has collected into the restore point and
			// backup set reports. A null restore point skips everything, including the backup set
			// copy.
			if (restorePoint == null)
			{
				Logger.WriteLog("RestorePoint is null");
				return;
			}
			IList<string> logs = extension.GetAdditionalReportLogs();
			if (logs != null && logs.Count > 0)
			{
				foreach (string log in logs)
				{
					ReportLog(backupSet, restorePoint, log);
				}
			}
		}

        /// <summary>
        /// Deletes every Failed or Invalid restore point of the backup set before a new backup. An
        /// error for one restore point is logged, and the loop moves on to the next.
        /// </summary>
        internal static void RemoveFailedRestorePoints(BackupSet backupSet, IProgressReporter progressReporter)
        {
			// Reloads the backup set from the store so its restore point list is current.
			backupSet = BackupSet.GetBackupSet(backupSet.BackupSetID);
            try
            {
                // Candidates are collected in a first pass and deleted in a second one.
                List<RestorePoint> RemovableRPs = new List<RestorePoint>();

                foreach (RestorePoint rp in backupSet.RestorePoints)
                {
                    if (rp != null)
                    {
						// only delete failed or unknown restore points.  Do not delete successful.
						if (rp.BackupState == BackupStatus.Failed || rp.BackupState == BackupStatus.Invalid)    
                        {
                            RemovableRPs.Add(rp);
                        }
                    }
                }

                // For each candidate the steps are: the Storage Center fast delete, otherwise an
                // import followed by a normal VSS delete, and finally dropping the record if the
                // restore point is still Failed.
                foreach (RestorePoint rp in RemovableRPs.ToArray())
                {
                    //before backup, delete old failed restore points.

                    if(null != progressReporter)
                    {
                        progressReporter.ProgressText = "Clearing past failed Replays...";
                    }

                    Logger.WriteLog("Deleting past {0} restore point [{1}] before running backup set.", 
                        rp.BackupState.ToString(), rp.RestorePointID);

                    bool removed = false;   //keep track if RP was removed or not

                    try
                    {
                        if ((rp != null && backupSet != null))
                        {
                            // A fresh instance for each step keeps the import and the delete from
                            // sharing one VSS object. Once bRequestorInitialized is set, a later
                            // initialize on the same instance returns early and reuses whatever
                            // the earlier step left.
                            VSSRequestor req = new VSSRequestor();
                            // Returns false for restore points that are not transportable or are
                            // already imported, and for documents whose LUNs do not all qualify.
                            // Those restore points then take the import and delete path.
                            removed = req.RunVssDeleteGalnoren(backupSet, rp);

                            if (!removed)
                            {
                                VSSRequestor req2 = new VSSRequestor();
                                // Returns true at once for restore points that are not
                                // transportable or are already imported, so those go straight to
                                // the VSS delete.
                                if (req2.RunVSSImport(backupSet, rp))
                                {
                                    VSSRequestor req3 = new VSSRequestor();
                                    if (!req3.RunVSSDelete(backupSet, rp))
                                    {
                                        removed = false;
                                        ReportLog(backupSet, rp, "Error deleting snapshot set. If this problem persists please contact support for assistance.");
                                        Logger.WriteLog("Error deleting snapshot set. If this problem persists please contact support for assistance.");
                                    }
                                }
                                else
                                {
                                    removed = false;
                                    ReportLog(backupSet, rp, "Failed to import Transportable snapshot. " +
                                        "This problem may occur if transportable snapshot is already imported to another host.");
                                    Logger.WriteLog("Failed to import Transportable snapshot. This problem may occur " +
                                        "if transportable snapshot is already imported to another host.");
                                }
                            }

                            // A restore point that is still marked failed after the delete attempts
                            // is removed from the records.

                            if (rp.BackupState == BackupStatus.Failed)
                            {
                                Logger.WriteEventWarning("Failed to gracefully delete snapshot set.  " +
                                    "Please check your SAN for any necessary cleanup. " +
                                    "BackupSetName:[{0}] Restore Point ID:[{1}] Creation Date:[{2} {3}]",
                                    backupSet.Description,
                                    rp.RestorePointID,
                                    rp.CreateTimeStamp.ToLongDateString(),
                                    rp.CreateTimeStamp.ToLongTimeString()
                                );

                                // Dropping the record also notifies the other cluster nodes.
                                RemoveRestorePointRecord(backupSet, rp);
                                removed = true;
                            }

                            if (!removed)
                            {
                                // When nothing was removed, the backup set is reloaded and both
                                // records are saved so their current state is persisted.
                                backupSet = BackupSet.GetBackupSet(backupSet.BackupSetID);
                                backupSet.Save();

                                rp.Save();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog("Error performing snapshot set deletion: {0}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception caught while removing failed restore point. EX: {0}", ex);
            }
        }


		/// <summary>
		/// All the volumes in the restore point have had a serial number assigned during the backup.
		/// Update all these volumes with the name of the backup set that created this volume.
		/// </summary>
		private void SetSnapshotVolumeNames(RestorePoint restorePoint, BackupSet backupSet)
		{
			// Nothing is renamed when the backup set has no description.
			if (string.IsNullOrEmpty(backupSet.Description))
			{
				Logger.WriteLogDebug("No backup subject to set volume name.");
				return;
			}

			Logger.WriteLog("Entering SetSnapshotVolumeNames for restore point id: [{0}]", restorePoint.RestorePointID);
			// Asks the local VSS provider which Storage Center volumes and PITCs belong to this
			// snapshot set. Null covers both an empty answer and a failed call.
			var volList = GetVolumeListFromProvider(restorePoint.RestorePointID);
			if (volList == null || volList.Count == 0)
			{
				return;
			}

			// userstring length can vary depending on the storage center version.
			var userstringMaxLengthBySerialnumber = new Dictionary<uint, int>();

			try
			{
				// In the PITC branch, a failed connection or a missing PITC only skips that
				// volume.
				foreach (var volinfo in volList)
				{

					// A volume with no view system but a snapshot PITC gets the description as the
					// PITC user string. Any other volume has its view volume renamed.
					if (string.IsNullOrEmpty(volinfo.View.System) && volinfo.SnapshotPitc != null)
					{
						Logger.WriteLog("Setting notes for pitc {0}:{1} on {2} [{3}]", volinfo.SnapshotPitc.History, volinfo.SnapshotPitc.Index, volinfo.SnapshotPitc.System, volinfo.SnapshotPitc.StorageCenterSSN);

						var sc = ReplayManagerLib.Communication.ConnectionHandler.ConnectToScUsingProviderInfo(volinfo.SnapshotPitc.StorageCenterSSN, volinfo.SnapshotPitc.System);

						if (sc == null)
						{
							Logger.WriteLog("Unable to connect to Storage Center {0} [{1}] to set volume names", volinfo.SnapshotPitc.StorageCenterSSN, volinfo.SnapshotPitc.System);
							continue;
						}
						var pitc = PITCObject.Get(sc, volinfo.SnapshotPitc.History, volinfo.SnapshotPitc.Index);
						if (pitc == null)
						{
							Logger.WriteLogDebug("Failed to get Replay {0}:{1} info from Storage Center [{2}]", volinfo.SnapshotPitc.History, volinfo.SnapshotPitc.Index, sc.Host);
							continue;
						}

						// Each Storage Center is asked for its user string maximum once per call,
						// cached by serial number. If the request throws, DEFAULT_DESC_LENGTH is
						// cached instead.
						if (!userstringMaxLengthBySerialnumber.ContainsKey(sc.SerialNumber))
						{
							try
							{
								userstringMaxLengthBySerialnumber[sc.SerialNumber] = PITCObject.GetUserStrMaxLength(sc);
							}
							catch (Exception ex)
							{
								Logger.WriteLog("Unable to get UserStr max length from Storage Center: {0}.Defaulting to {1}.", ex, DEFAULT_DESC_LENGTH);
								userstringMaxLengthBySerialnumber[sc.SerialNumber] = DEFAULT_DESC_LENGTH;
							}
						}

						// Example: a 40-character description on a system whose maximum is 32
						// keeps only its first 32 characters. A description at or under the limit
						// is used whole.
						if (backupSet.Description.Length <= userstringMaxLengthBySerialnumber[sc.SerialNumber])
						{
							pitc.UserString = backupSet.Description;
						}
						else
						{
							pitc.UserString = backupSet.Description.Substring(0, userstringMaxLengthBySerialnumber[sc.SerialNumber]);
						}

						// A failed modify is logged, and the loop goes on.
						if (!pitc.ModifyObject(sc)) Logger.WriteLog("Error setting user string on Replay: {0}", sc.ErrorString);
					}
					else
					{
						// Unlike the PITC branch, a failed connection here ends the whole method
						// and a missing volume ends the loop, so later volumes are not renamed.
						var sc = ReplayManagerLib.Communication.ConnectionHandler.ConnectToScUsingProviderInfo(volinfo.View.StorageCenterSSN, volinfo.View.System);
						if (sc == null)
						{
							Logger.WriteLog("Unable to connect to Storage Center {0} [{1}] to set volume names", volinfo.View.StorageCenterSSN, volinfo.View.System);
							return;
						}

						var volObj = VolumeObject.Get(sc, volinfo.View.VolumeID);
						if (volObj == null)
						{
							Logger.WriteLogDebug("Failed to get volume [{0}] info from Storage Center [{1}]", volinfo.View.VolumeID, sc.Host);
							break;
						}

						// Replaces the text VSS (0) in the volume name with the description, then
						// cuts the name to 239 characters.
						volObj.Name = volObj.Name.Replace("VSS (0)", backupSet.Description);
						if (volObj.Name.Length > 239) volObj.Name = volObj.Name.Substring(0, 239);
						if (!volObj.ModifyObject(sc)) Logger.WriteLog("Error setting volume name on volume {0}: {1}", volObj.Index, sc.ErrorString);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteEventWarning("Error updating volume names after snapshot completion.\r\n\r\nError Message:\r\n{0}", ex.Message);
				Logger.WriteLog("Error setting snapshot volume names: {0}", ex.ToString());
			}
		}

		/// <summary>
		/// Calls the local VSS provider service over .NET remoting and returns its volume list for
		/// the snapshot set. Null stands for both an empty list and any failure, including an
		/// exception.
		/// </summary>
		public static List<ProviderVolumeInfo> GetVolumeListFromProvider(Guid restorePointID)
		{

			try
			{
				List<ProviderVolumeInfo> volList = null;

				Logger.WriteLog("Entering method with id = [{0}]", restorePointID);

				using (RemotingConfig remoteConfig = new RemotingConfig())
				{
					remoteConfig.RemotingType = typeof(ProviderCommand);
					// The provider is reached on LOCALHOST at the port two above the common
					// configured port. The service, channel and application names identify its
					// remoting endpoint.
					remoteConfig.RemotingPort = ReplayManagerCommon.Common.XmlConfig.GetCommonPort() + 2;
					remoteConfig.RemotingServiceName = "ProviderCommand";
					remoteConfig.RemotingChannelName = "Galnoren VSS Provider HTTP Channel";
					remoteConfig.RemotingApplicationName = "ReplayManagerProvider";
					remoteConfig.RemotingDestination = "LOCALHOST";

					Logger.WriteLogDebug("inside using(remoteConfig) block");

					if (remoteConfig.SetupClientSide())
					{
						Logger.WriteLogDebug("remoteConfig.SetupClientSide() is completed");

						// A null activator ends the call with null.
						ProviderCommand clntActObj = (ProviderCommand)remoteConfig.GetActivator();

						if (clntActObj == null)
						{
							Logger.WriteLog("Attempt to get ProviderCommand for setting snapshot volume names failed.");
							return null;
						}

						Logger.WriteLogDebug("Ready to call clntActObj.GetVolumesListBySnapshot()...");
						volList = clntActObj.GetVolumesListBySnapshot(restorePointID);
						Logger.WriteLogDebug("Returned from clntActObj.GetVolumesListBySnapshot()...");
					}
					else
					{
						Logger.WriteLog("Unable to call remoteConfig.SetupClientSide()");
					}
				}
				// Missing and empty lists both become null, so callers need only one test.
				if (volList == null || volList.Count == 0)
				{
					Logger.WriteLog("Vollist is {0}", volList == null ? "null" : "empty");
					return null;
				}
				else
				{
					Logger.WriteLogDebug("VolList has {0} items", volList.Count);
					return volList;
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLog("Exception while setting up and/or calling GetVolumesListBySnapshot(): {0}", ex);
			}
			return null;
		}



        public bool RunVSSRestore(BackupSet backupSet, RestorePoint restorePoint, List<ComponentInfo> componentExcludeList)
        {
            // Restore without progress reporting.
            return RunVSSRestore(backupSet, restorePoint, componentExcludeList, null);
        }

		/// <summary>
		/// Restores the selected components of a restore point, minus componentExcludeList, and on
		/// success logs an event naming the restored items. It locks on the instance rather than on
		/// the static lockObj.
		/// </summary>
		public bool RunVSSRestore(BackupSet backupSet, RestorePoint restorePoint, List<ComponentInfo> componentExcludeList, IProgressReporter progress)
		{
			lock (this)
			{
				try
				{
					// Saved so the caller's progress text can be put back after initialization.
					string originalProgressText = progress != null ? progress.ProgressText : string.Empty;
					// Must run before the restore so snapshotProperties holds the current
					// properties of every snapshot on the system. The extension's file restore
					// reads them.
					RetrieveSnapshotRestoreInfo();
					if (InitializeForRestore(backupSet, restorePoint, progress))
					{
						// InitializeForRestore may have replaced the progress text; this restores
						// the caller's text.
						SetProgressMessage(progress, originalProgressText);
						try
						{
		                    if (RestoreBackupSet(restorePoint, componentExcludeList, false, false, null, progress))
							{
								ReportLog(restorePoint, "=========================== VSS Restore Completed ====================================");
								ReportLog(restorePoint, " Completion status : success ");

								string restoredItemsDescription = string.Empty;
								try
								{
									// Starts as an empty list. It only collects the components
									// that were not excluded, for the event text.
									List<ComponentInfo> restoredItems = new List<RestorePointComponentInfo>().Cast<ComponentInfo>().ToList();
									foreach (ComponentInfo item in restorePoint.SelectedComponents)
									{
										if (!extension.IsComponentInExcludeList(item, componentExcludeList))
										{
											restoredItems.Add(item);
										}
									}
									
									// Example: restored components named DB1 and DB2 give the text
									// DB1, DB2.
									restoredItemsDescription = string.Join(", ", restoredItems.Select(ci => ci.DisplayName).ToArray());
								}
								catch(Exception ex)
								{
									Logger.WriteLog("Error while concatenating component names: {0}", ex);
								}

								Logger.WriteEvent("Restore completed successfully:\r\n\r\nExtension:  {0}\r\nName:  {1}\r\nRestore Point Id:  {2}\r\nRestore Point Creation time:  {3}\r\nRestored Items: {4}",
									backupSet.ExtensionName, 
									backupSet.Description,
									restorePoint.RestorePointID,
									restorePoint.CreateTimeStamp,
									restoredItemsDescription);

								return true;
							}
							else
							{
								ReportLog(restorePoint, "=========================== VSS Restore Failed ====================================");
								ReportLog(restorePoint, " Completion status : failed backup complete");
								Logger.WriteEventError("Restore failed:\r\n\r\nError Message: {0}\r\n\r\nExtension:  {1}\r\nName:  {2}\r\nRestore Point Id:  {3}\r\nRestore Point Creation time:  {4}",
									progress != null ? progress.FailureReason : string.Empty,
									backupSet.ExtensionName,
									backupSet.Description,
									restorePoint.RestorePointID,
									restorePoint.CreateTimeStamp);
								return false;
							}
						}
						catch (Exception ex)
						{
							ReportLog(restorePoint, "=========================== VSS Restore Failed ====================================");
							ReportLog(restorePoint, "Exception generated during [Restore]: {0}", ex);
							Logger.WriteEventError("Restore failed:\r\n\r\nError Message: {0}\r\n\r\nExtension:  {1}\r\nName:  {2}\r\nRestore Point Id:  {3}\r\nRestore Point Creation time:  {4}",
								ex.Message,
								backupSet.ExtensionName,
								backupSet.Description,
								restorePoint.RestorePointID,
								restorePoint.CreateTimeStamp);
							return false;
						}
					}
					else
					{
						ReportLog(restorePoint, "=========================== VSS Restore Failed ====================================");
						ReportLog(restorePoint, " Completion status : failed to initialize");
						Logger.WriteEventError("Restore failed:\r\n\r\nError Message: {0}\r\n\r\nExtension:  {1}\r\nName:  {2}\r\nRestore Point Id:  {3}\r\nRestore Point Creation time:  {4}",
							"Failed to initialize",
							backupSet.ExtensionName,
							backupSet.Description,
							restorePoint.RestorePointID,
							restorePoint.CreateTimeStamp);
						return false;
					}
				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Restore Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Initialize]: {0}", ex);
					Logger.WriteEventError("Restore failed:\r\n\r\nError Message: {0}\r\n\r\nExtension:  {1}\r\nName:  {2}\r\nRestore Point Id:  {3}\r\nRestore Point Creation time:  {4}", 
						ex.Message,
						backupSet.ExtensionName, 
						backupSet.Description,
						restorePoint.RestorePointID,
						restorePoint.CreateTimeStamp);
					return false;
				}
			}
		}

		public bool RunVSSResync(BackupSet backupSet, RestorePoint restorePoint, Dictionary<Guid, string> pathDictionary, bool revertDiskSignature)
		{
			// Resync without progress reporting.
			return RunVSSResync(backupSet, restorePoint, pathDictionary, revertDiskSignature, null);
		}

		public bool RunVSSResync(BackupSet backupSet, RestorePoint restorePoint, Dictionary<Guid, string> pathDictionary, bool revertDiskSignature, IProgressReporter progress)
		{
			// ResyncBackupSet only needs pathDictionary to have snapshot id's and the desired disk signature as input
			lock (lockObj)
			{
				try
				{
					// Resync uses the same restore initialization, so the saved writer metadata
					// must exist or be regenerated here as well.
					if (InitializeForRestore(backupSet, restorePoint, progress))
					{
						foreach (Snapshot snapshot in restorePoint.Snapshots)
						{
							// Every snapshot of the restore point needs a destination in
							// pathDictionary. One missing entry fails the resync before any VSS
							// restore step runs.
							if (!pathDictionary.ContainsKey(snapshot.SnapshotID))
							{
								ReportLog(restorePoint, "=========================== VSS Resync Failed ====================================");
								ReportLog(restorePoint, " Path is not set for Snapshot ID: [{0}]", snapshot.SnapshotID);
								return false;
							}
						}
						try
						{
							// Resync passes an empty exclude list, so every selected component is
							// included. isResync makes RestoreBackupSet recover whole snapshots
							// instead of copying files.
							if (RestoreBackupSet(restorePoint, new List<ComponentInfo>(0), true, revertDiskSignature, pathDictionary, progress))
							{
								restorePoint.Save();
								ReportLog(restorePoint, "=========================== VSS Resync Completed ====================================");
								ReportLog(restorePoint, " Completion status : success ");
								return true;
							}
							else
							{
								ReportLog(restorePoint, "=========================== VSS Resync Failed ====================================");
								ReportLog(restorePoint, " Completion status : failed backup complete");
								return false;
							}
						}
						catch (Exception ex)
						{
							ReportLog(restorePoint, "=========================== VSS Resync Failed ====================================");
							ReportLog(restorePoint, "Exception generated during [Restore]: {0}", ex);
							return false;
						}
					}
					else
					{
						ReportLog(restorePoint, "=========================== VSS Resync Failed ====================================");
						ReportLog(restorePoint, " Completion status : failed to initialize");
						return false;
					}
				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Resync Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Initialize]: {0}", ex);
					return false;
				}
			}
		}

		/// <summary>
		/// Collects writer metadata and volume information for a backup set without taking a
		/// snapshot. It returns the live writers with the set's components marked as included, or
		/// null on any failure.
		/// </summary>
		public List<ReplayManagerCommon.VSS.VssWriter> RunVSSWriterInfoCollect(BackupSet backupSet)
		{
			lock (this)
			{
				try
				{
					// The two-argument overload also sets the backup context from the backup set.
					if (InitializeForBackup(backupSet, null))
					{
						try
						{
							// A false result falls through to the initialize failure messages
							// below.
							if (GatherWriterMetadata(null, null))
							{
								if (GatherVolumeInfo(backupSet))
								{
									return WritersMetadata;
								}
								else
								{
									ReportLog(backupSet, "=========================== VSS Writer Info collect Failed ====================================");
									ReportLog(backupSet, " Completion status : failed on gather volume info");
									return null;
								}
							}
						}
						catch (Exception ex)
						{
							ReportLog(backupSet, "Exception generated during [Writer Info collect]: {0}", ex);
						}
					}

					ReportLog(backupSet, "=========================== VSS Writer Info Failed ====================================");
					ReportLog(backupSet, " Completion status : failed to initialize");
					return null;
				}
				catch (Exception ex)
				{
					ReportLog(backupSet, "=========================== VSS Writer Info Failed ====================================");
					ReportLog(backupSet, "Exception generated during [VSS Writer Info]: {0}", ex);
					return null;
				}
			}
		}

		/// <summary>
		/// Rebuilds snapshotProperties by enumerating every snapshot on the system, one at a time,
		/// through a separate VSS object in the all-snapshots context. An empty result or a failed
		/// query leaves the dictionary empty.
		/// </summary>
		public void RetrieveSnapshotRestoreInfo()
		{
			lock (lockObj)
			{
				uint rval = 0;
				// Using a separate VSS object keeps this query from touching pBackupComponents.
				IVssBackupComponents components = this.GetBackupComponents();
				if (components == null)
				{
					Logger.WriteLog("Error getting backup components object, exiting...");
					return;
				}
				// Replaced before the query, so entries from an earlier call never survive.
				this.snapshotProperties = new Dictionary<Guid, VSS_SNAPSHOT_PROP>(0);
				try
				{
					IVssEnumObject pIEnumSnapshots = null;
					// Queries all snapshot objects regardless of snapshot set. S_FALSE means none
					// exist.
					rval = components.Query(Guid.Empty, VSS_OBJECT_TYPE.VSS_OBJECT_NONE, VSS_OBJECT_TYPE.VSS_OBJECT_SNAPSHOT, out pIEnumSnapshots);
					if (rval == VSS_S_OK)
					{
						if (pIEnumSnapshots != null)
						{
							uint count = 0;
							// One unmanaged buffer, sized for a single VSS_OBJECT_PROP, is reused
							// for every Next call.
							IntPtr rgelt = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VSS_OBJECT_PROP)));
							do
							{
								// Once the enumeration is exhausted, Next reports a count of zero,
								// which ends the loop. Any result other than S_OK or S_FALSE stops
								// the method.
								rval = pIEnumSnapshots.Next(1, rgelt, out count);
								if (   VSS_S_OK != rval
									&& VSS_S_FALSE != rval)
								{
									Logger.WriteLog("Failed to enumerate VSS objects, {0}.", VssVdsErrorCode.GetErrorString(rval));
									return;
								}
								if (count > 0)
								{
									// the snapshot id follows the leading object type member
									int offset = Marshal.SizeOf(typeof(long));
                                    // Example: with an 8-byte long, bytes 8 through 23 of the
                                    // buffer are copied out and become the snapshot GUID.
                                    byte[] tmp = new byte[(16 + offset)];
									byte[] idBytes = new byte[16];
									Marshal.Copy(rgelt, tmp, 0, tmp.Length);
									for (int x = 0; x < idBytes.Length; x++)
									{
										idBytes[x] = tmp[x + offset];
									}
									Guid id = new Guid(idBytes);

									// Duplicate IDs are skipped. A failed property lookup is
									// logged, and that snapshot is left out.
									if (!this.snapshotProperties.ContainsKey(id))
									{
										VSS_SNAPSHOT_PROP prop = new VSS_SNAPSHOT_PROP();
										rval = components.GetSnapshotProperties(id, prop);
										if (rval == VSS_S_OK)
										{
											this.snapshotProperties.Add(id, prop);
										}
										else
										{
											Logger.WriteLog("Error getting snapshot properties for {0}, {1}", id, VssVdsErrorCode.GetErrorString(rval));
										}
									}
								}
							} while (count > 0);
							Marshal.FreeHGlobal(rgelt);
						}
						return;
					}

					if (VSS_S_FALSE == rval)
					{
						Logger.WriteLog("\tNo snapshots where reported by VSS on this system.");
					}
					else
					{
						Logger.WriteLog("\tFailed to query snapshot object properties, {0}", VssVdsErrorCode.GetErrorString(rval));
					}
				}
				catch (Exception ex)
				{
					Logger.WriteLog(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Imports a transportable snapshot set so this host can use it. Restore points that are
		/// not transportable, or are already imported, need nothing and return true.
		/// </summary>
		public bool RunVSSImport(BackupSet backupSet, RestorePoint restorePoint)
		{
			if (!restorePoint.Transportable || restorePoint.Imported)
				return true;

			lock (lockObj)
			{
				try
				{
					// Initializes VSS with the saved backup component document, which lets
					// ImportSnapshots find the snapshot set.
					if (InitializeForImport(backupSet, restorePoint.BackupComponentDocument, restorePoint))
					{
						if (ImportSnapshotSet(restorePoint))
						{
							ReportLog(restorePoint, "=========================== VSS Import Completed ====================================");
							ReportLog(restorePoint, " Completion status : success ");
							// The other cluster nodes are told the restore point changed, since it
							// is now imported on this host.
							ClusterSync.NotifyNodesRestorePoint(restorePoint.LastModified);
							return true;
						}
						else
						{
							ReportLog(restorePoint, "=========================== VSS Import Failed ====================================");
							ReportLog(restorePoint, " Completion status : failed to initialize");
							return false;
						}
					}
					else
					{
						ReportLog(restorePoint, "=========================== VSS Import Failed ====================================");
						ReportLog(restorePoint, " Completion status : failed to initialize");
						return false;
					}
				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Import Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Snapshot Create]: {0}", ex);
					return false;
				}
			}
		}
		
		/// <summary>
		/// Exposes each snapshot of the restore point at the path given for its snapshot ID. It
		/// returns true at once when the restore point is already exposed.
		/// </summary>
		public bool RunVSSExpose(BackupSet backupSet, RestorePoint restorePoint, Dictionary<Guid, string> pathDictionary)
		{
			if (restorePoint.Exposed)
				return true;

			lock (lockObj)
			{
				try
				{
					// Expose, unexpose, break, mask and revert all initialize as for a backup with
					// the context set, in order to reach the snapshots through pBackupComponents.
					if (InitializeForBackup(backupSet, restorePoint))
					{
						bool exposed = true;
						foreach (Snapshot snapshot in restorePoint.Snapshots)
						{
							Guid snapshotID = snapshot.SnapshotID;

							// skip exposing a CSV volume
							if (WindowsUtil.IsUNCPath(snapshot.SourceMountPoint))
							{
								// UNC-source snapshots are not exposed. The report gives the
								// device path recorded during the backup.
								ReportLog(restorePoint, " Snapshot ID [{0}] is available at [{1}]", snapshotID, snapshot.ExposedMountPoint);
							}
							else if (pathDictionary.ContainsKey(snapshotID))
							{
								string path = pathDictionary[snapshotID];
								// A path longer than two characters that starts with two
								// backslashes is taken as a share name for a remote expose.
								// Anything else is a local mount path or drive letter.
								if (path.Length > 2 && path.Substring(0, 2) == "\\\\")
								{
									// A remote expose does not record ExposedMountPoint, unlike
									// the local one below.
									if (ExposeSnapshotRemotely(restorePoint, snapshotID, path, ""))
									{
										ReportLog(restorePoint, " Snapshot ID [{0}] exposed remotly on [{1}]", snapshotID, path);
									}
									else
									{
										exposed = false;
										ReportLog(restorePoint, " Snapshot ID [{0}] failed to expose remotly on [{1}]", snapshotID, path);
									}
								}
								else if (ExposeSnapshotLocally(restorePoint, snapshotID, path))
								{
									ReportLog(restorePoint, " Snapshot ID [{0}] exposed locally on [{1}]", snapshotID, path);
									snapshot.ExposedMountPoint = path;
									snapshot.Save();
								}
								else
								{
									exposed = false;
									ReportLog(restorePoint, " Snapshot ID [{0}] failed to expose locally on [{1}]", snapshotID, path);
								}
							}
							else
							{
								exposed = false;
								ReportLog(restorePoint, " Path is not set for Snapshot ID : [{0}] ", snapshotID);
							}
						}

						// The restore point counts as exposed only when every snapshot succeeded.
						// Partial success returns false and leaves the flag unchanged.
						if (exposed)
						{
							restorePoint.Exposed = true;
						}
						ReportLog(restorePoint, "=========================== VSS Expose Completed ====================================");
						ReportLog(restorePoint, " Completion status : {0} ", (exposed) ? "success" : "failed");
						return exposed;
					}
					else
					{
						ReportLog(restorePoint, "=========================== VSS Expose Failed ====================================");
						ReportLog(restorePoint, " Completion status : failed to initialize");
						return false;
					}
				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Expose Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Snapshot Expose]: {0}", ex);
					return false;
				}
			}
		}
		
		/// <summary>
		/// Unexposes each exposed snapshot. UNC-source snapshots are skipped and do not affect the
		/// result.
		/// </summary>
		public bool RunVSSUnExpose(BackupSet backupSet, RestorePoint restorePoint)
		{
			if (!restorePoint.Exposed)
				return true;

			lock (lockObj)
			{
				try
				{
					if (InitializeForBackup(backupSet, restorePoint))
					{
						bool unExposed = true;
						foreach (Snapshot snapshot in restorePoint.Snapshots)
						{
							Guid snapshotID = snapshot.SnapshotID;
							// skip unexposing a CSV volume
							if (!WindowsUtil.IsUNCPath(snapshot.SourceMountPoint))
							{
								if (UnExposeSnapshot(restorePoint, snapshotID))
								{
									ReportLog(restorePoint, " Snapshot ID [{0}] unexposed successfully", snapshotID);
									snapshot.ExposedMountPoint = "";
									snapshot.Save();
								}
								else
								{
									unExposed = false;
									ReportLog(restorePoint, " Snapshot ID [{0}] unexpose failed", snapshotID);
								}
							}
						}
						// Exposed is cleared and saved only when every snapshot was unexposed.
						if (unExposed)
						{
							restorePoint.Exposed = false;
							restorePoint.Save();
						}
						ReportLog(restorePoint, "=========================== VSS Unexpose Completed ====================================");
						ReportLog(restorePoint, " Completion status : {0} ", (unExposed) ? "success" : "failed");
						return unExposed;
					}
					else
					{
						ReportLog(restorePoint, "=========================== VSS Unexpose Failed ====================================");
						ReportLog(restorePoint, " Completion status : failed to initialize");
						return false;
					}
				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Unexpose Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Snapshot Expose]: {0}", ex);
					return false;
				}
			}
		}
		
		/// <summary>
		/// Breaks the snapshot set away from VSS, optionally making its volumes writable, and on
		/// success drops the restore point from the backup set.
		/// </summary>
		public bool RunVSSBreak(BackupSet backupSet, RestorePoint restorePoint, bool makeReadWrite)
		{
			lock (lockObj)
			{
				try
				{
					if (InitializeForBackup(backupSet, restorePoint))
					{
						// Device names are read before the break, while VSS still knows the
						// snapshots.
						List<string> snapshotVolumeDevices = GetSnapshotDevices(restorePoint);
						if (BreakSnapshot(restorePoint, snapshotVolumeDevices, makeReadWrite))
						{
							ReportLog(restorePoint, "=========================== VSS Break Completed ====================================");
							ReportLog(restorePoint, " Completion status : success");
							backupSet.RemoveRestorePoint(restorePoint);
							return true;
						}
						else
						{
							ReportLog(restorePoint, "=========================== VSS Break Failed ====================================");
							ReportLog(restorePoint, " Completion status : failed");
							return false;
						}
					}
					else
					{
						ReportLog(restorePoint, "=========================== VSS Break Failed ====================================");
						ReportLog(restorePoint, " Completion status : failed to initialize");
						return false;
					}

				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Break Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Snapshot Break]: {0}", ex);
					return false;
				}
			}
		}

		/// <summary>
		/// Masks the LUNs of a transportable snapshot set through BreakSnapshotEx, which then marks
		/// the restore point as neither imported nor exposed.
		/// </summary>
		public bool RunVSSMask(BackupSet backupSet, RestorePoint restorePoint)
		{
			lock (lockObj)
			{
				try
				{
					if (InitializeForBackup(backupSet, restorePoint))
					{
						// Restore points that are not transportable, or are still exposed, are
						// refused before any VSS call.
						if (!restorePoint.Transportable)
						{
							ReportLog(restorePoint, "=========================== VSS Mask Failed ====================================");
							ReportLog(restorePoint, " Restore point is a non-transportable restore point.  Masking is not supported.");
							ReportLog(restorePoint, " Completion status : failed");
							return false;
						}
						if (restorePoint.Exposed)
						{
							ReportLog(restorePoint, "=========================== VSS Mask Failed ====================================");
							ReportLog(restorePoint, " Restore point is still exposed.  Please unexpose first.");
							ReportLog(restorePoint, " Completion status : failed");
							return false;
						}

						if (BreakSnapshotEx(restorePoint, VSS_HARDWARE_OPTIONS.VSS_BREAKEX_FLAG_MASK_LUNS))
						{
							ReportLog(restorePoint, "=========================== VSS Mask Completed ====================================");
							ReportLog(restorePoint, " Completion status : success");
							return true;
						}
						else
						{
							ReportLog(restorePoint, "=========================== VSS Mask Failed ====================================");
							ReportLog(restorePoint, " Completion status : failed");
							return false;
						}
					}
					else
					{
						ReportLog(restorePoint, "=========================== VSS Mask Failed ====================================");
						ReportLog(restorePoint, " Completion status : failed to initialize");
						return false;
					}

				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Mask Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Snapshot Mask]: {0}", ex);
					return false;
				}
			}
		}

		/// <summary>
		/// Reverts the original volumes to the restore point's snapshots. See RevertSnapshot for
		/// which failures still return true.
		/// </summary>
		public bool RunVSSRevert(BackupSet backupSet, RestorePoint restorePoint)
		{
			lock (lockObj)
			{
				try
				{
					if (InitializeForBackup(backupSet, restorePoint))
					{
						if (RevertSnapshot(restorePoint))
						{
							ReportLog(restorePoint, "=========================== VSS Revert Completed ====================================");
							ReportLog(restorePoint, " Completion status : success");
							return true;
						}
						else
						{
							ReportLog(restorePoint, "=========================== VSS Revert Failed ====================================");
							ReportLog(restorePoint, " Completion status : failed");
							return false;
						}
					}
					else
					{
						ReportLog(restorePoint, "=========================== VSS Revert Failed ====================================");
						ReportLog(restorePoint, " Completion status : failed to initialize");
						return false;
					}

				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Revert Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Snapshot Revert]: {0}", ex);
					return false;
				}
			}
		}
		
        public bool RunVSSDelete(BackupSet backupSet, RestorePoint restorePoint)
        {
            // Delete that also removes the restore point record.
            return RunVSSDelete(backupSet, restorePoint, false);
        }

        /// <summary>
        /// Deletes the restore point's snapshots and, unless keepEntry is set, its record. The
        /// Storage Center fast delete is tried first, and the VSS snapshot set delete is the
        /// fallback.
        /// </summary>
        internal bool RunVSSDelete(BackupSet backupSet, RestorePoint restorePoint, bool keepEntry)
        {
			lock (lockObj)
			{
				try
				{
					// Initialized without a snapshot context because the all-snapshots context is
					// set right after.
					if (InitializeForBackup(backupSet, restorePoint, false))
					{
						try
						{
							// The all-snapshots context lets DeleteSnapshots see the set in
							// whatever context it was created.
							uint ret = pBackupComponents.SetContext((int)VSS_SNAPSHOT_CONTEXT.VSS_CTX_ALL);
                            if (ret != VSS_S_OK)
                            {
                                ReportLog(backupSet, restorePoint, "RunVSSDelete SetContext failed {0}. Exiting...", VssVdsErrorCode.GetErrorString(ret));
                                return false;
                            }

                            // True means the fast path already handled the restore point,
                            // including the record unless keepEntry is set.
                            if (!RunVssDeleteGalnoren(backupSet, restorePoint, keepEntry))
                            {
                                // A failed VSS delete falls through to the final return false and
                                // leaves the record in place.
                                if (DeleteSelectedRestorePoint(restorePoint))
                                {
                                    if (keepEntry)
                                    {
                                        Logger.WriteLog("Keeping for the RestorePoint entry [{0}] with state {1}", restorePoint.RestorePointID, restorePoint.BackupState);
                                    }
                                    else
                                    {
                                        RemoveRestorePointRecord(backupSet, restorePoint);
                                    }

                                    Logger.WriteLog("=========================== VSS Delete Completed ====================================");
                                    Logger.WriteLog(" Completion status : success");

                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }
						}
						catch (Exception ex)
						{
							ReportLog(restorePoint, "=========================== VSS Delete Failed ====================================");
							ReportLog(restorePoint, "Exception generated during [Delete Backup Set]: {0}", ex);
						}
					}
				}
				catch (Exception ex)
				{
					ReportLog(restorePoint, "=========================== VSS Delete Failed ====================================");
					ReportLog(restorePoint, "Exception generated during [Delete Backup Set]: {0}", ex);
					return false;
				}

                return false;
			}

		}


        public bool RunVssDeleteGalnoren(BackupSet backupSet, RestorePoint restorePoint)
        {
            return RunVssDeleteGalnoren(backupSet, restorePoint, false);
        }

        /// <summary>
        /// Deletes the Storage Center volumes and PITCs behind a transportable, not yet imported
        /// restore point directly, without VSS. It returns false when the restore point does not
        /// qualify, so callers fall back to the VSS path. It returns true once every LUN in the
        /// document has been tried, even if some failed.
        /// </summary>
        public bool RunVssDeleteGalnoren(BackupSet backupSet, RestorePoint restorePoint, bool keepEntry)
        {
            // Restore points that are not transportable, or are already imported, are left to the
            // VSS path.
            if (!restorePoint.Transportable || restorePoint.Imported)
                return false;

			// With no backup component document there is nothing to fast-delete. The record is
			// dropped unless keepEntry is set, and IsGalnorenOnly then returns false on the
			// empty document, so the caller falls back to a normal VSS delete.
			if(String.IsNullOrEmpty(restorePoint.BackupComponentDocument))
			{
				// Only restore points outside the Failed state log the missing document.
				if(restorePoint.BackupState != BackupStatus.Failed)
				{
					Logger.WriteLog("Missing BackupComponentDoc for restore point.  backupset subject = \"{0}\", restorepoint time={1}, backupSetId={2}, RestorpointId={3}, rp.state={4}",
						backupSet == null? "null backupSet":backupSet.Description,
						restorePoint.CreateTimeStamp,
						restorePoint.BackupSetID,
						restorePoint.RestorePointID,
						restorePoint.BackupState);
				}
                if (keepEntry)
                {
                    return true;
                }
				RemoveRestorePointRecord(backupSet, restorePoint);
			}

            // Only documents whose every source LUN carries the expected vendor ID take the fast
            // path. Any other document returns false, which sends it to the VSS path.
            if(!IsGalnorenOnly(restorePoint))
            {
                return false;
            }

            // Each lazy match covers one DESTINATION_LUN element and captures the 17 characters of
            // its serialNumber attribute. Without RegexOptions.Singleline the dot does not cross
            // line breaks, so an element spread over several lines does not match.
            Match volumeMatch = Regex.Match(restorePoint.BackupComponentDocument, "<DESTINATION_LUN.*?serialNumber=\"(?<serialNumber>.{17})\".*?</DESTINATION_LUN");
            if (!volumeMatch.Success)
            {
                return false;
            }

			// Registered Storage Center systems, read once and passed to every volume lookup.
			List<SystemInfo> regSystems = ReplayManagerCommon.Common.XmlConfig.EnumerateSystems();
            List<string> failedVolumes = new List<string>();

            // Each serial number is handled on its own. A failure is collected and does not stop
            // the loop.
            while(volumeMatch.Success)
            {
                string serialNumber = volumeMatch.Groups["serialNumber"].Value;
                if(!RemoveVssSnapshot(restorePoint, serialNumber, regSystems))
                {
                    failedVolumes.Add(serialNumber);
                }
                volumeMatch = volumeMatch.NextMatch();
            }

            // Failed serial numbers are only logged and reported. The method still returns true
            // below.
            if(failedVolumes.Count > 0)
            {
                string message = String.Format("Unable to fast-delete all volumes/Replays in restorePoint.  " + "These volumes serial numbers failed: {0}", String.Join(", ", failedVolumes.ToArray()));
                Logger.WriteLog(message);
                restorePoint.AddToReportLog("RunVssDeleteGalnoren", message);
            }

            if (keepEntry)
            {
                Logger.WriteLog("Keeping for the RestorePoint entry [{0}] with state {1}", restorePoint.RestorePointID, restorePoint.BackupState);
            }
            else
            {
                RemoveRestorePointRecord(backupSet, restorePoint);
            }

            Logger.WriteLog("=========================== VSS Quick Delete Completed ====================================");
            Logger.WriteLog(String.Format(" Completion status :  Successful deletion of restore point ID: [{0}]", 
                restorePoint.RestorePointID.ToString()));

            return true;
        }

		/// <summary>
		/// Removes the record and tells the other cluster nodes the restore point changed.
		/// </summary>
		internal static void RemoveRestorePointRecord(BackupSet backupSet, RestorePoint restorePoint)
		{
			Logger.WriteLog("Removing RestorePoint entry");
			backupSet.RemoveRestorePoint(restorePoint);
			ClusterSync.NotifyNodesRestorePoint(restorePoint.LastModified);
		}

        /// <summary>
        /// Removes the Storage Center objects for one destination LUN serial number. A mapped view
        /// volume stops the delete. An unmapped view volume is marked, then deleted together with
        /// the parent of its active PITC. When no view volume exists, the PITCs whose AppIdStr
        /// holds the serial are deleted instead.
        /// </summary>
        private bool RemoveVssSnapshot(RestorePoint restorePoint, string serialNumber, List<SystemInfo> regSystems)
        {
			// The serial must contain exactly one hyphen, because splitting on '-' has to give two
			// parts.
			if (serialNumber.Split('-').Length != 2)
			{
				ReportLog(restorePoint, "=========================== VSS Quick Delete Failed ====================================");
				ReportLog(restorePoint, "Bad volume serial number read from backup component document: {0}", serialNumber);
				return false;
			}

			// Finds the registered Storage Center that holds the serial. Null means none could be
			// reached.
			StorageCenterAPI.StorageCenter sc = ReplayManagerLib.Common.VolumeLocator.LocateVolume(serialNumber, regSystems);
			if (sc == null)
			{
				ReportLog(restorePoint, "=========================== VSS Quick Delete Failed ====================================");
				ReportLog(restorePoint, "Failed to connect to Storage Center for {0}", serialNumber);
				return false;
			}

			// Looks up SCSI volumes by the given subsystem ID and by the serial in lower case.
			var queryAttributes = new Dictionary<string, string>(2);
			queryAttributes.Add(StorageCenterAPI.SCSI.SCSIVolumeObject.ATTRIBUTE_LLSubsystemID, "15");
			queryAttributes.Add(StorageCenterAPI.SCSI.SCSIVolumeObject.ATTRIBUTE_SerialNumber, serialNumber.ToLower());

			var volumes = StorageCenterAPI.SCSI.SCSIVolumeObject.GetBulk(sc, queryAttributes);
			if(volumes == null || volumes.Count == 0)
			{
				// When the volume-global object cannot be read, the method returns true without
				// deleting anything.
				if(StorageCenterAPI.Volume.VolumeGlobalObject.Get(sc) == null)
				{
					return true;
				}
				else 
				{
					List<StorageCenterAPI.Virtualization.PITCObject> pitcs = null;

					// Version 5 and later systems filter PITCs by AppIdStr on the Storage Center
					// with a regex. Older systems, or a null result, fall back to fetching every
					// PITC's AppIdStr, Index and History and filtering locally.
					if (sc.IsVer5AndHigher)
					{
						var filters = new List<StorageCenterAPI.XML.XMLFilter>(1);
						filters.Add(new StorageCenterAPI.XML.XMLFilter(StorageCenterAPI.Virtualization.PITCObject.ATTRIBUTE_AppIdStr, serialNumber, StorageCenterAPI.XML.RegExEnum.RegexMatch));

						pitcs = StorageCenterAPI.Virtualization.PITCObject.GetBulkRegEx(sc, filters);
					}

					if (pitcs == null) // sc is pre-v5 or SCP write failed
					{
						pitcs = new List<StorageCenterAPI.Virtualization.PITCObject>();
						var attrs = new string[] {
								StorageCenterAPI.Virtualization.PITCObject.ATTRIBUTE_AppIdStr,
								StorageCenterAPI.Virtualization.PITCObject.ATTRIBUTE_Index,
								StorageCenterAPI.Virtualization.PITCObject.ATTRIBUTE_History,
							};
						var allPitcs = StorageCenterAPI.Virtualization.PITCObject.GetBulk(sc, attrs);
						foreach (var pitc in allPitcs)
						{
							// notes contains serialNumber and serialNumber is always uppercase
							if (pitc.AppIdStr.ToUpperInvariant().Contains(serialNumber.ToUpperInvariant()))
							{
								pitcs.Add(pitc);
							}
						}
					}

					// No matching PITC means the LUN could not be removed, so the method returns
					// false.
					if (pitcs == null || pitcs.Count == 0)
					{
						Logger.WriteLog("No pitcs found. Looking for serial # '{0}' on sc '{1}'.", serialNumber, sc.Host);
						return false;
					}

					foreach (StorageCenterAPI.Virtualization.PITCObject pitcObj in pitcs)
					{
						Logger.WriteLog("Found PITC for serial number {0}", serialNumber);
						// The first PITC that fails to delete stops the method. PITCs already
						// deleted stay deleted.
						if (!pitcObj.DeleteObject(sc))
						{
							Logger.WriteEventWarning("Cleanup of view-volume-less Replay (index=\"{0}\") for serial number \"{1}\" failed.\r\n\r\nError returned:{2}",
								pitcObj.Index, 
								serialNumber, 
								sc.ErrorString);
							return false;
						}
					}
				}
			}
			else foreach (var scsiVol in volumes)
			{
				// A SCSI volume without a volume object returns true, which also ends the loop
				// over any further SCSI volumes.
				var volObj = StorageCenterAPI.Volume.VolumeObject.Get(sc, scsiVol.LLDeviceID);
				if (volObj == null)
				{
					Logger.WriteLog("SCSI Volume found for snapshot with serial number '{0}' but volume object not found.", serialNumber);
					return true;
				}

				List<StorageCenterAPI.Volume.MappingObject> mappings = StorageCenterAPI.Volume.MappingObject.GetBulkByVolume(sc, volObj.Index);
				// A mapped volume is never deleted. The method returns false, and the caller adds
				// this serial to its failure list.
				if (mappings != null && mappings.Count > 0)
				{
					Logger.WriteEventWarning("Request to delete volume \"{0}\" [{1}] cannot complete. Volume is mapped and in use.", volObj.Name, volObj.Index);
					return false;
				}

				// mark volume for delete
				volObj.AdminStatus = StorageCenterAPI.AdminStatus.MarkedForDelete;
				if (!volObj.ModifyObject(sc))
				{
					ReportLog(restorePoint, "=========================== VSS Quick Delete Failed ====================================");
					ReportLog(restorePoint, "Error setting AdminStatus MarkedForDelete for volume {0}: {1}", volObj, sc.ErrorString);
					return false;
				}

				StorageCenterAPI.Virtualization.PITCObject pitcToDelete = null;

				// The PITC to remove is the parent of the volume's active PITC. It is looked up
				// before the volume is deleted, since the volume's indexes are needed to find it.
				StorageCenterAPI.Virtualization.PITCObject pitc = StorageCenterAPI.Virtualization.PITCObject.Get(sc, volObj.SnapshotHistoryIndex, volObj.ActivePITCIndex);
				if (pitc != null)
                {
					pitcToDelete = StorageCenterAPI.Virtualization.PITCObject.Get(sc, pitc.History, pitc.ParentIndex);
				}
				else
				{
					Logger.WriteLog("Unable to retrieve active pitc for {0}", volObj);
				}

				Logger.WriteLog("Deleting volume {0}", volObj);
				if (!volObj.DeleteObject(sc))
				{
					ReportLog(restorePoint, "=========================== VSS Quick Delete Failed ====================================");
					ReportLog(restorePoint, "Error deleting volume \"{0}\" [{1}].", volObj.Name, volObj.Index);
					Logger.WriteEventWarning("Error deleting volume \"{0}\" [{1}]. Storage Center failed delete request.\r\n\r\nError returned:\r\n{2}", volObj.Name, volObj.Index, sc.ErrorString);
					return false;
				}

				// A missing parent PITC is skipped. A failed PITC delete after the volume is gone
				// returns false.
				if (pitcToDelete != null && !pitcToDelete.DeleteObject(sc))
				{
					Logger.WriteEventWarning("Deletion of snapshot volume \"{0}\" [{1}] succeeded, but clean up of Replay failed.\r\n\r\nError returned:{2}", volObj.Name, volObj.Index, sc.ErrorString);
					return false;
				}
			}

			return true;
        }

        /// <summary>
        /// True only when the document has at least one SOURCE_LUN match and every match's vendor
        /// ID contains the vendor string checked below. A document with no match logs a warning
        /// unless it is empty.
        /// </summary>
        private static bool IsGalnorenOnly(RestorePoint restorePoint)
        {
            Match lunMatch = Regex.Match(restorePoint.BackupComponentDocument, "SOURCE_LUN.*vendorId=\"(?<vendorId>\\w*)\".*SOURCE_LUN");

            if (!lunMatch.Success)
            {
                if(!String.IsNullOrEmpty(restorePoint.BackupComponentDocument))
                {
                    Logger.WriteEventWarning("Warning: Could not delete failed restore point because of a corrupted VSS Shapshot Info Document.  This restore point may need to be deleted manually, outside of the scheduler. " +
                        "\n\t\t Backupset: {0} \n\t\t RestorePoint: {1}", restorePoint.BackupSetID, restorePoint.RestorePointID);
                    ReportLog(restorePoint, "Could not delete failed restore point because of a corrupted VSS Shapshot Info Document.  This restore point may need to be deleted manually, outside of the scheduler.");
                }
                return false;
            }
            while(lunMatch.Success)
            {
                if(!lunMatch.Groups["vendorId"].Value.Contains("COMPELNT"))
                {
                    return false;
                }
                lunMatch = lunMatch.NextMatch();
            }


            return true;
        }

		/// <summary>
		/// Backup initialization that also sets the VSS context from the backup set.
		/// </summary>
		private bool InitializeForBackup(BackupSet backupSet, RestorePoint restorePoint)
		{
		    return InitializeForBackupInternal(backupSet, null, restorePoint, true);
		}

		/// <summary>
		/// Lets callers postpone the context, as RunVSSBackup does, or replace it, as RunVSSDelete
		/// does.
		/// </summary>
		private bool InitializeForBackup(BackupSet backupSet, RestorePoint restorePoint, bool setContext)
		{
		    return InitializeForBackupInternal(backupSet, null, restorePoint, setContext);
		}

		/// <summary>
		/// Initialization for import. The saved document makes VSS load the existing snapshot set
		/// instead of starting a new backup.
		/// </summary>
		private bool InitializeForImport(BackupSet backupSet, string backupComponentDocument, RestorePoint restorePoint)
		{
		    return InitializeForBackupInternal(backupSet, backupComponentDocument, restorePoint, true);
		}

		/// <summary>
		/// Creates and initializes pBackupComponents unless this instance already did. With no
		/// document it prepares a fresh backup: an optional context, then SetBackupState. With a
		/// document it hands the document to InitializeForBackup for an import. Success sets
		/// bRequestorInitialized.
		/// </summary>
		private bool InitializeForBackupInternal(BackupSet backupSet, string backupComponentDocument, RestorePoint restorePoint, bool setContext)
		{
			bBootableSystemState = true;
			bComponentSelectionEnabled = true;
			backupDefinition = backupSet;
			VolumeUtilEx.CreateVolumeInfo();

			ReportLog(backupSet, restorePoint, "=========================== Initialize VSS ====================================");
			try
			{
				uint rval = 0;
				// Reuses the existing object. Every later initialize on this instance is then a
				// no-op, whichever kind was asked for.
				if (bRequestorInitialized)
				{
					ReportLog(backupSet, restorePoint, "VSS Backup components object already initialized. Continue...");
					return true;
				}
				// initialize
				pBackupComponents = null;
				rval = CreateVssBackupComponents(out pBackupComponents);
				if (rval != VSS_S_OK)
				{
					ReportLog(backupSet, restorePoint, "VSS Backup components object create failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					return false;
				}
				else
				{
					ReportLog(backupSet, restorePoint, "VSS Backup components object created.");
				}

				// An empty document means a new backup. A non-empty one means an import of an
				// existing set.
				if (string.IsNullOrEmpty(backupComponentDocument))
				{
					rval = pBackupComponents.InitializeForBackup(null);
					if (rval != VSS_S_OK)
					{
						ReportLog(backupSet, restorePoint, "VSS Backup component InitializeForBackup failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
						return false;
					}

					// set context, we want a persistent transportable snapshot for backup
					if (setContext && !SetBackupContext(backupSet, restorePoint, backupSet.Transportable))
					{
						return false;
					}


					// Full backup sets request a full VSS backup, and all others a copy backup.
					VSS_BACKUP_TYPE vssBackupType = backupSet.FullBackup ? VSS_BACKUP_TYPE.VSS_BT_FULL : VSS_BACKUP_TYPE.VSS_BT_COPY;
					Logger.WriteLogDebug("Backup type set to {0}", vssBackupType);

					rval = pBackupComponents.SetBackupState(bComponentSelectionEnabled, bBootableSystemState, vssBackupType, false);
					if (rval != VSS_S_OK)
					{
						ReportLog(backupSet, restorePoint, "VSS Backup component SetBackupState failed, reason {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
						return false;
					}
				}
				else
				{
					ReportLog(backupSet, restorePoint, "VSS_RMS_CUSTOM_IMPORT");
					// On failure here only an event is written, not the restore point report.
					rval = pBackupComponents.InitializeForBackup(backupComponentDocument);
					if (rval != VSS_S_OK)
					{
						Logger.WriteEventError("Error importing snapshot. Volume Shadow Copy service returned error code 0x{0:x} on initialization.", rval);
						return false;
					}
				}

				ReportLog(backupSet, restorePoint, "VSS Backup components object initialized for backup operations.");
				bRequestorInitialized = true;
				return true;
			}
			catch (Exception ex)
			{
				ReportLog(backupSet, restorePoint, "Initialize for backup failed with exception: {0}", ex);
				return false;
			}
		}

		/// <summary>
		/// Both choices use the app-rollback context, and transportable sets OR in the
		/// transportable attribute. pBackupComponents must already be initialized for backup.
		/// </summary>
		private bool SetBackupContext(BackupSet backupSet, RestorePoint restorePoint, bool transportable)
		{
			int context;
			if (transportable)
			{
				context = (int)VSS_SNAPSHOT_CONTEXT.VSS_CTX_APP_ROLLBACK | (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_TRANSPORTABLE;
			}
			else
			{
				context = (int)VSS_SNAPSHOT_CONTEXT.VSS_CTX_APP_ROLLBACK;
			}

			uint rval = pBackupComponents.SetContext(context);
			if (rval != VSS_S_OK)
			{
				ReportLog(backupSet, restorePoint, "VSS Backup component SetContext failed {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Prepares pBackupComponents for restore from the restore point's saved backup component
		/// document. It rebuilds writerListForRestore from the saved writer metadata documents,
		/// then gathers the live writers into WritersMetadata.
		/// </summary>
		private bool InitializeForRestore(BackupSet backupSet, RestorePoint restorePoint, IProgressReporter progress)
		{
			// save progress text, since this func's progress handling is hard-coded, but we want the option of the extension to choose the wording for progress bar.
			string origText = string.Empty;
			if (progress != null)
			{
				origText = progress.ProgressText;
			}

			bBootableSystemState = true;  // doesn't matter for restore
			bComponentSelectionEnabled = true;  // doesn't matter for restore
			backupDefinition = backupSet;
			VolumeUtilEx.CreateVolumeInfo();

			ReportLog(restorePoint, "=========================== Initialize VSS ====================================");
			try
			{
				uint rval = 0;
				if (bRequestorInitialized)
				{
					ReportLog(restorePoint, "VSS Backup components object already initialized. Continue...");
					return true;
				}

				// A new document is needed when the restore point reports none. For extensions
				// other than Volumes, a blank stored document also counts as none.
				bool needsNewWriterMetadataDoc = !restorePoint.HasWriterMetadataDocument;

				// CSV are not writers and do not have writer metadata doc files. Don't check for missing wri metadata for those restore pts
				if (!string.Equals(backupSet.ExtensionName,
					   "Volumes",
					   StringComparison.InvariantCultureIgnoreCase) && (string.IsNullOrWhiteSpace(restorePoint.WriterMetadataDocument)))
				{
					needsNewWriterMetadataDoc = true;
				}

				// Must run before the restore VSS object is created, because regenerating the
				// metadata builds, aborts and nulls its own pBackupComponents. For the Volumes
				// extension a failure here is tolerated.
				if (needsNewWriterMetadataDoc && !CheckAndFixMissingWriterMetadata(backupSet, restorePoint, progress) &&
					(string.Compare(backupSet.ExtensionName, "Volumes", true) != 0))
				{
					SetProgressFailureMessage(progress, "WriterMetadataDocument was not found or able to be created");
					return false;
				}

				// restore original progress bar message
				SetProgressMessage(progress, origText);

				// initialize
				pBackupComponents = null;
				rval = CreateVssBackupComponents(out pBackupComponents);
				if (rval != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Backup components object create failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					SetProgressFailureMessage(progress, "VSS Backup components object create failed");
					return false;
				}
				else
				{
					ReportLog(restorePoint, "VSS Backup components object created.");
				}

				// The saved backup component document tells VSS which writers, components and
				// snapshots took part in the backup.
				rval = pBackupComponents.InitializeForRestore(restorePoint.BackupComponentDocument);
				if (rval != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Backup component InitializeForRestore failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					SetProgressFailureMessage(progress, "VSS Backup component InitializeForRestore failed");
					return false;
				}

				// Cleared before the saved documents are parsed, so the list holds only this
				// restore point's writers.
				writerListForRestore.Clear();
				string[] seperator = new string[] { "<!-- BREAK -->" };
				// Writer documents are stored joined by the BREAK marker. Empty pieces are
				// dropped, and a piece that cannot be parsed is logged and skipped.
				string[] documents = restorePoint.WriterMetadataDocument.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
				foreach (string doc in documents)
				{
					IntPtr pMetadata;
					rval = CreateVssExamineWriterMetadata(doc, out pMetadata);
					if (rval != VSS_S_OK)
					{
						ReportLog(restorePoint, "Error creating IVssExamineWriterMetadata, error [0x{0:x}], doc:\r\n{1}", rval, doc);
						SetProgressFailureMessage(progress, "Error creating IVssExamineWriterMetadata");
					}
					else
					{
						// A writer that cannot be rebuilt comes back null and is left out.
						ReplayManagerCommon.VSS.VssWriter writer = ReplayManagerUtil.VssApiUtil.VssWriterInitializeForRestore(pMetadata, doc);
						if (writer != null)
						{
							writerListForRestore.Add(writer);
						}
					}
				}

				Logger.WriteLog("Starting Gather Writer Metadata.");

				IVssAsync pAsync;
				// The live writers are gathered too, because UpdateFilePaths compares them with
				// the saved writers to redirect restore paths.
				rval = pBackupComponents.GatherWriterMetadata(out pAsync);
				if (VSS_S_OK != rval)
				{
					Logger.WriteLog("VSS Backup component GatherWriterMetadata failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
					SetProgressFailureMessage(progress, "VSS Backup component GatherWriterMetadata failed");
					return false;
				}
				if (!this.WaitAndCheckForAsyncCall(pAsync))
				{
					Logger.WriteLog("VSS Backup component GatherWriterMetadata failed to wait on async call");
					SetProgressFailureMessage(progress, "VSS Backup component GatherWriterMetadata failed");
					return false;
				}
				uint writersCount = 0;
				Logger.WriteLog("Asynchronous GatherWriterMetadata finished.");

				// Read as unsigned, every result other than S_OK, failures included, is greater
				// than zero, so any result other than S_OK counts as a failure.
				if (pBackupComponents.GetWriterMetadataCount(out writersCount) > 0)
				{
					Logger.WriteLog("VSS Backup GatherWriterMetadata failed to get writers count");
					return false;
				}

				Logger.WriteLog("VSS Backup writer count responded : {0}", writersCount);
				VssUtil vssUtil = new VssUtil();
				// WritersMetadata now holds the live writers, kept apart from the saved ones in
				// writerListForRestore.
				WritersMetadata = vssUtil.GatherWritersMetadata();
				pBackupComponents.FreeWriterMetadata();

				// CSV are not writers. 
				if (string.Compare(backupSet.ExtensionName, "Volumes", true) != 0)
				{
					// Volumes restores have no writers, so only other extensions require at least
					// one rebuilt writer.
					if (writerListForRestore == null || writerListForRestore.Count == 0)
					{
						ReportLog(restorePoint, "VSS Backup components failed to initialize for restore operations.");
						bRequestorInitialized = false;
						SetProgressFailureMessage(progress, "VSS Backup components failed to initialize for restore operations");
						return false;
					}
				}

				Logger.WriteLog("There are {0} writers initialized from the saved writer metadata documents.", writerListForRestore.Count);

				ReportLog(restorePoint, "VSS Backup components object initialized for restore operations.");
				bRequestorInitialized = true;
				return true;
			}
			catch (Exception ex)
			{
				ReportLog(restorePoint, "Initialize for restore failed with exception: {0}", ex.ToString());
				SetProgressFailureMessage(progress, "Initialize for restore failed with exception");
				return false;
			}
		}

		/// <summary>
		/// Makes sure the restore point has a writer metadata document, recreating it if necessary.
		/// </summary>
		/// <param name="backupSet"></param>
		/// <param name="restorePoint"></param>
		/// <returns>true if metadata was in database before call or it was set before call, false if unable to fix</returns>
		private bool CheckAndFixMissingWriterMetadata(BackupSet backupSet, RestorePoint restorePoint, IProgressReporter progress)
		{
			bool recreatedWriterMetadata = false;
			try
			{
				// A document that is already present counts as success without anything being
				// changed.
				if (!string.IsNullOrEmpty(restorePoint.WriterMetadataDocument))
				{
					recreatedWriterMetadata = true;
				}
				else
				{
					SetProgressMessage(progress, "Attempting to recreate missing writer metadata");

					ReportLog(restorePoint, "WriterMetadataDocument is missing.  This could be a restore point migrated from an older version of Replay Manager or the file/information could be missing.");

					ReportLog(restorePoint, "Attempting to recreate WriterMetadataDocument.");

					Logger.WriteLog("WriterMetadataDocument is missing");

					ReadOnlyCollection<RestorePoint> restorePoints = backupSet.RestorePoints;
					RestorePoint latest = null;
					string writerDoc = null;


					// Picks, among the other restore points of the set that have a writer
					// document, the one with the latest CompleteTimeStamp.
					foreach (RestorePoint rp in restorePoints)
					{
						if (rp != null)
						{
							Guid id = rp.RestorePointID;
							if (!id.Equals(restorePoint.RestorePointID) &&
							   !string.IsNullOrEmpty(rp.WriterMetadataDocument))
							{
								if (latest == null)
								{
									latest = rp;
								}
								else if (latest.CompleteTimeStamp < rp.CompleteTimeStamp)
								{
									latest = rp;
								}
							}
						}
					}

					// No other RPs have writer metadata either
					if (latest == null)
					{
						// GenerateNewWriterDoc returns null or an empty string when it cannot
						// build a document, and both count as not found below.
						writerDoc = GenerateNewWriterDoc(backupSet, restorePoint);
					}
					else
					{
						Logger.WriteLog("Found an existing WriterMetadataDocument from {0} [{1}]", latest.CompleteTimeStamp, latest.RestorePointID);
						writerDoc = latest.WriterMetadataDocument;
					}

					if (string.IsNullOrEmpty(writerDoc))
					{
						ReportLog(restorePoint, "WriterMetadataDocument was not found or able to be created.");
						recreatedWriterMetadata = false;
					}
					else
					{
						/* restorePoint is used for the rest of the restore. BackupSet is queried when cluster syncs and returns the rp list whereby the rp in rpList has changed */

						restorePoint.WriterMetadataDocument = writerDoc;
						restorePoint.Save();

						// Attempt to update all the restore points with the same info
						int updated = 1;

						// Every other restore point of the set still lacking a document gets the
						// same one. updated starts at 1 for the current restore point. Example:
						// two other restore points without documents give a total of 3.
						foreach (RestorePoint rp in backupSet.RestorePoints)
						{
							if (rp != null && string.IsNullOrEmpty(rp.WriterMetadataDocument))
							{
								rp.WriterMetadataDocument = writerDoc;
								rp.Save();
								updated++;
							}
						}

						Logger.WriteLog("Saved same WriterMetadataDocument to a total of {0} restore points, including the current one", updated);
						recreatedWriterMetadata = true;
					}
				}
			}
			catch
			{
				ReportLog(restorePoint, "WriterMetadataDocument was not found or able to be created.");
				recreatedWriterMetadata = false;
			}

			return recreatedWriterMetadata;
		}

		/// <summary>
		/// Simulates a backup to reinitialize the writer for restore ops
		/// </summary>
		private string GenerateNewWriterDoc(BackupSet backupSet, RestorePoint restorePoint)
		{
			// Returns null when there is nothing to do, and an empty string on any VSS failure.
			if (restorePoint == null || !string.IsNullOrEmpty(restorePoint.WriterMetadataDocument))
				return null;

			uint rval;
			try
			{
				// initialize
				pBackupComponents = null;
				// Overwrites pBackupComponents. The finally block aborts this throwaway backup and
				// sets the field to null, so callers must create their own object afterwards.
				rval = CreateVssBackupComponents(out pBackupComponents);
				if (rval != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup components object create failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					return string.Empty;
				}

				try
				{
					rval = pBackupComponents.InitializeForBackup(null);
				}
				catch (Exception ex)
				{
					Logger.WriteLog("Error initializing for backup: {0}", ex.ToString());
				}
				if (rval != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup component InitializeForBackup failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
					return string.Empty;
				}


				rval = pBackupComponents.SetBackupState(true, true, backupSet.FullBackup ? VSS_BACKUP_TYPE.VSS_BT_FULL : VSS_BACKUP_TYPE.VSS_BT_COPY, false);

				if (rval != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup component SetBackupState failed, reason {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					return string.Empty;
				}

				IVssAsync pAsync = null;
				rval = pBackupComponents.GatherWriterMetadata(out pAsync);
				if (rval != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup component GatherWriterMetadata failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					return string.Empty;
				}

				// waiting for the async operation to finish
				Logger.WriteLog("Starting asynchronous call status check.");
				if (!this.WaitAndCheckForAsyncCall(pAsync))
				{
					Logger.WriteLog("VSS Backup component GatherWriterMetadata failed to wait on async call");
					return string.Empty;
				}
				uint writersCount = 0;
				Logger.WriteLog("Asynchronous GatherWriterMetadata finished.");
				if (pBackupComponents.GetWriterMetadataCount(out writersCount) > 0)
				{
					Logger.WriteLog("VSS Backup GatherWriterMetadata failed to get writers count");
					return string.Empty;
				}

				Logger.WriteLog("VSS Backup writer count responded : {0}", writersCount);


				// Affected volumes are worked out before writer status is logged and the metadata
				// is freed.
				List<ReplayManagerCommon.VSS.VssWriter> latestWritersMetadata = new VssUtil().GatherWritersMetadata();
				UpdateAffectedVolumes(latestWritersMetadata);

				if (latestWritersMetadata == null)
				{
					latestWritersMetadata = new List<ReplayManagerCommon.VSS.VssWriter>(0);
				}
				// Only logs writer state. With checkWriterState false, this call never fails the
				// generation.
				GatherWriterStatus(null, "after GatherWriterMetadata",false);

				if (pBackupComponents.FreeWriterMetadata() != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup FreeWriterMetadata failed to release writers metadata");
					return string.Empty;
				}

				// select only writer metadata that matches the extension's writers
				StringBuilder builder = new StringBuilder();
				foreach (ReplayManagerCommon.VSS.VssWriter writer in latestWritersMetadata)
				{
					// Without an extension every writer is kept. Each kept document is followed by
					// a line holding the BREAK marker, which InitializeForRestore splits on.
					if (extension == null || extension.IsMatchingWriter(writer))
					{
						builder.AppendLine(writer.WriterMetadataDocument);
						builder.AppendLine("<!-- BREAK -->");
					}
				}

				return builder.ToString();
			}
			catch (Exception ex)
			{
				ReportLog(restorePoint, "Gather Writers Metadata Exception: {0}", ex.ToString());
				return string.Empty;
			}
			finally
			{
				if (pBackupComponents != null)
				{
					// Aborting ends the simulated backup session on every exit path, success or
					// failure.
					rval = pBackupComponents.AbortBackup();
					pBackupComponents = null;
					if (rval != VSS_S_OK)
					{
						Logger.WriteLog("VSS Backup component Abort failed, reason {0}.", VssVdsErrorCode.GetErrorString(rval));
					}
				}
			}
		}

		/// <summary>
		/// Reads the components of one writer, matched by name without regard to case, through a
		/// separate VSS object. It returns an empty list, never null, when the writer is missing or
		/// a step fails.
		/// </summary>
		public List<ReplayManagerCommon.VSS.VssComponent> GetWriterComponents(string writerName)
		{
			List<ReplayManagerCommon.VSS.VssComponent> list = new List<ReplayManagerCommon.VSS.VssComponent>();
			try
			{
				IVssBackupComponents backupComponents = this.GetBackupComponents();
				if (backupComponents == null)
				{
					Logger.WriteLog("Error getting IVssBackupComponents document, exiting...");
					return list;
				}

				IVssAsync pAsync = null;
				Logger.WriteLog("Starting Gather Writer Metadata.");
				uint rval = backupComponents.GatherWriterMetadata(out pAsync);
				if (rval != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup component GatherWriterMetadata failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
					return list;
				}
				if (!this.WaitAndCheckForAsyncCall(pAsync))
				{
					Logger.WriteLog("VSS Backup component GatherWriterMetadata failed to wait on async call");
					return list;
				}
				uint writersCount = 0;
				if (backupComponents.GetWriterMetadataCount(out writersCount) > 0)
				{
					Logger.WriteLog("VSS Backup GatherWriterMetadata failed to get writers count");
					return list;
				}

				Logger.WriteLog("VSS Backup writer count responded : {0}", writersCount);
				List<ReplayManagerCommon.VSS.VssWriter> latestWritersMetadata = new VssUtil().GatherWriterMetadataByName(writerName);
				UpdateAffectedVolumes(latestWritersMetadata);

				if (latestWritersMetadata != null)
				{
					foreach (ReplayManagerCommon.VSS.VssWriter metadata in latestWritersMetadata)
					{
						// Only the first writer whose name matches is used.
						if (string.Compare(metadata.Name, writerName, true) == 0)
						{
							list = metadata.Components;
							break;
						}
					}
				}

				return list;
			}
			catch (Exception ex)
			{
				Logger.WriteLog("Gather Writers Metadata Exception: {0}", ex.ToString());
				return list;
			}
		}

		/// <summary>
		/// Creates a VSS object for queries in the all-snapshots context. A failed create,
		/// initialize or context step is only logged, and the object is returned as it stands. Null
		/// comes back only when an exception is thrown or creation returned no object.
		/// </summary>
		private IVssBackupComponents GetBackupComponents()
		{
			IVssBackupComponents pBackupComponents = null;
			try
			{
				uint rval = 0;
				rval = CreateVssBackupComponents(out pBackupComponents);
				if (rval != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup components object create failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
					return pBackupComponents;
				}
				try
				{
					rval = pBackupComponents.InitializeForBackup(null);
				}
				catch (Exception ex)
				{
					Logger.WriteLog("Error initializing for backup: {0}", ex.ToString());
				}
				if (rval != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup component InitializeForBackup failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
					return pBackupComponents;
				}

				rval = pBackupComponents.SetContext((int)VSS_SNAPSHOT_CONTEXT.VSS_CTX_ALL);
				if (rval != VSS_S_OK)
				{
					Logger.WriteLog("VSS Backup component SetContext failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
					return pBackupComponents;
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLog("Error getting backup component object: {0}", ex.Message);
				pBackupComponents = null;
			}
			return pBackupComponents;
		}

		/// <summary>
		/// Reports whether writer metadata and volume information could be gathered for the backup
		/// set. It takes no lock.
		/// </summary>
		public bool CollectWritersStatus(BackupSet backupSet)
		{
			try
			{
				bool isSuccess = false;
				if (InitializeForBackup(backupSet, null))
				{
					try
					{
						// Both steps must succeed. An exception in either one is logged, and the
						// result stays false.
						if (GatherWriterMetadata(null,null) && GatherVolumeInfo(backupSet))
						{
							isSuccess = true;
						}
					}
					catch (Exception ex)
					{
						ReportLog(backupSet, "Exception generated during [Collect Writers Status]: {0}", ex);
					}
				}

				return isSuccess;
			}
			catch (Exception ex)
			{
				ReportLog(backupSet, "Exception generated during [Collect Writers Status]: {0}", ex);
				return false;
			}
		}

		/// <summary>
		/// Gather writers metadata
		/// </summary>
		/// <param name="restorePoint"></param>
		/// <param name="backupComponentDocument"></param>
		/// <returns></returns>
		private bool GatherWriterMetadata(RestorePoint restorePoint, string backupComponentDocument)
		{
			// Requires pBackupComponents to be initialized for backup. With no document,
			// WritersMetadata is replaced by the writers read from the live system, and it is
			// never left null. The affected volumes are then worked out, writer status is logged,
			// and the VSS metadata is freed.
			try
			{
				IVssAsync pAsync = null;
				ReportLog(restorePoint, "Starting Gather Writer Metadata.");
				uint rval = pBackupComponents.GatherWriterMetadata(out pAsync);

				if (rval != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Backup component GatherWriterMetadata failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					return false;
				}

				// waiting for the async operation to finish
				Logger.WriteLog("Starting asynchronous call status check.");
				if (!this.WaitAndCheckForAsyncCall(pAsync))
				{
					ReportLog(restorePoint, "VSS Backup component GatherWriterMetadata failed to wait on async call");
					return false;
				}
				uint writersCount = 0;
				Logger.WriteLog("Asynchronous GatherWriterMetadata finished.");
				// Same unsigned test as in InitializeForRestore: only S_OK passes.
				if (pBackupComponents.GetWriterMetadataCount(out writersCount) > 0)
				{
					ReportLog(restorePoint, "VSS Backup GatherWriterMetadata failed to get writers count");
					return false;
				}

				ReportLog(restorePoint, "VSS Backup writer count responded : {0}", writersCount);
				VssUtil vssUtil = new VssUtil();

				if (string.IsNullOrEmpty(backupComponentDocument))
				{
					WritersMetadata = vssUtil.GatherWritersMetadata();
				}
				else
				{
					List<string> writerslist = new List<string>();
					writerslist.AddRange(restorePoint.WriterMetadataDocument.Split(new string[] { "<!-- BREAK -->" },
								StringSplitOptions.RemoveEmptyEntries));
				}

				if (WritersMetadata == null)
				{
					WritersMetadata = new List<ReplayManagerCommon.VSS.VssWriter>(0);
				}
				// Fills each descriptor's AffectedVolume and each component's AffectedVolumes,
				// which the volume gathering and CSV handling read.
				UpdateAffectedVolumes(WritersMetadata);
				this.GatherWriterStatus(restorePoint, "after GatherWriterMetadata", false);
				if (pBackupComponents.FreeWriterMetadata() != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Backup FreeWriterMetadata failed to release writers metadata");
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				ReportLog(restorePoint, "Gather Writers Metadata Exception: {0}", ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Gather writers status
		/// </summary>
		/// <param name="restorePoint"></param>
		/// <param name="checkWriterState">check state of writers, if false, only report info on writer state</param>
		/// <returns></returns>
		private bool GatherWriterStatus(RestorePoint restorePoint, string currentProcessState, bool checkWriterState)
		{
			// Logs the state of every writer. With checkWriterState set, a failure code on an
			// included writer whose name matches makes the result false and is stored on that
			// writer. Without it, the method fails only when a VSS call fails.
			try
			{

				IVssAsync pAsync = null;
				bool result = true;
				ReportLog(restorePoint, "Gathering writer status {0}", currentProcessState);

				uint ret = pBackupComponents.GatherWriterStatus(out pAsync);
				if (ret != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Backup component GatherWriterStatus failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(ret));
					return false;
				}

				// waiting for the async operation to finish
				Logger.WriteLog("Starting asynchronous call status check.");
				if (!this.WaitAndCheckForAsyncCall(pAsync))
				{
					ReportLog(restorePoint, "VSS Backup component GatherWriterStatus failed to wait on async call");
					return false;
				}
				uint writersCount = 0;
				Logger.WriteLog("Asynchronous GatherWriterStatus finished.");
				if (pBackupComponents.GetWriterStatusCount(out writersCount) > 0)
				{
					ReportLog(restorePoint, "VSS Backup Get Writer Status Count failed to get writers count");
					return false;
				}
				ReportLog(restorePoint, "Writers responded on Gather Writer Status number : [{0}]", writersCount);

				for (uint i = 0; i < writersCount; i++)
				{
					string wszWriterName = "";
					Guid instanceId = Guid.Empty;
					Guid writerId = Guid.Empty;
					VSS_WRITER_STATE writerState;
					uint writerFailure;
					ret = pBackupComponents.GetWriterStatus(i, ref instanceId, ref writerId, out wszWriterName, out writerState, out writerFailure);

					if (ret != VSS_S_OK)
					{
						ReportLog(restorePoint, "VSS Backup component Get Writer Status failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(ret));
						return false;
					}

					// errorName stays empty for writers without a failure and for the case the
					// condition below leaves out, so the status line then carries no error text.
					string errorName = string.Empty;
					if (writerFailure != VSS_S_OK)
					{
						// in single volume backup mode, G_G_E_TIMEOUT can happen as part of normal behavior, ignore writer failures for this case
						if (!backupDefinition.VolumeBasedBackup || writerFailure != VSS_E_WRITER_GEN_TIMEOUT)
						{
							//if we obtained known failure 
							if (DisplayTextLookup.stringFromFailureType.ContainsKey(writerFailure))
							{
								errorName = string.Format(" Writer error code: {0} [0x{1:X}]",
										DisplayTextLookup.stringFromFailureType[writerFailure],
										writerFailure);
							}
							else
							{
								errorName = string.Format(" Writer error code: [0x{0:x}]", writerFailure);
							}

							if (checkWriterState)
							{
								// The failure is assigned by name to every included writer with
								// that name, so several instances of one writer can all be marked.
								foreach (ReplayManagerCommon.VSS.VssWriter writer in WritersMetadata)
								{
									if (!writer.IsExcluded)
									{
										if (writer.Name == wszWriterName)
										{
											result = false;
											writer.WriterStatus = writerFailure;
											ReportLog(restorePoint, "Included Writer [{0}], status error :", writer.Name);
										}
									}
								}
							}
						}
					}

					//if we obtained known writer status 
					if (DisplayTextLookup.stringFromWriterStatus.ContainsKey(writerState))
					{
						ReportLog(restorePoint, "\t- {0} status for writer [{1}]. {2}",
									DisplayTextLookup.stringFromWriterStatus[writerState],
									wszWriterName, 
									errorName);
					}
					else
					{
						ReportLog(restorePoint, "\t- writer status [{0}] for writer {1}", writerState, wszWriterName);
					}
				}
				pBackupComponents.FreeWriterStatus();

				return result;
			}
			catch (Exception ex)
			{
				ReportLog(restorePoint, "Gather Writers Status Exception: {0}", ex);
				return false;
			}
		}

		/// <summary>
		/// Gather writers status
		/// </summary>
		/// <param name="restorePoint"></param>
		/// <returns></returns>
		private bool GatherSelectedWriterStatus(RestorePoint restorePoint, List<ReplayManagerCommon.VSS.VssWriter> writerList)
		{
			// Unlike GatherWriterStatus, this matches writers by instance ID against the given
			// list. It fails as soon as an included one is in any FAILED_AT state, and other
			// states pass.
			try
			{
				IVssAsync pAsync = null;
				ReportLog(restorePoint, "Gathering selected writers status");

				uint ret = pBackupComponents.GatherWriterStatus(out pAsync);
				if (ret != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Backup component GatherWriterStatus failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(ret));
					return false;
				}

				// waiting for the async operation to finish
				Logger.WriteLog("Starting asynchronous call status check.");
				if (!this.WaitAndCheckForAsyncCall(pAsync))
				{
					ReportLog(restorePoint, "VSS Backup component GatherWriterStatus failed to wait on async call");
					return false;
				}
				uint writersCount = 0;
				Logger.WriteLog("Asynchronous GatherWriterStatus finished.");
				if (pBackupComponents.GetWriterStatusCount(out writersCount) > 0)
				{
					ReportLog(restorePoint, "VSS Backup Get Writer Status Count failed to get writers count");
					return false;
				}
				ReportLog(restorePoint, "Writers responded on Gather Writer Status number : [{0}]", writersCount);

				for (uint i = 0; i < writersCount; i++)
				{

					string wszWriterName = "";
					string writerInstanceName = "";
					Guid writerInstanceId = System.Guid.Empty;
					Guid writerId = System.Guid.Empty;
					VSS_WRITER_STATE writerState;
					uint writerFailure;
					ret = pBackupComponents.GetWriterStatus(i, ref writerInstanceId, ref writerId, out wszWriterName, out writerState, out writerFailure);

					if (ret != VSS_S_OK)
					{
						ReportLog(restorePoint, "VSS Backup component Get Writer Status failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(ret));
						return false;
					}

					bool writerIsSelected = false;

					foreach (ReplayManagerCommon.VSS.VssWriter writer in writerList)
					{
						// Excluded writers in the list never fail the check.
						if (writer.InstanceId == writerInstanceId && !writer.IsExcluded)
						{
							writerIsSelected = true;
							break;
						}
					}

					if (writerIsSelected)
					{
						switch (writerState)
						{
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_BACKUP_COMPLETE:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_IDENTIFY:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_THAW:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_BACKUPSHUTDOWN:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_PREPARE_BACKUP:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_PREPARE_SNAPSHOT:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_POST_SNAPSHOT:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_POST_RESTORE:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_PRE_RESTORE:
							case VSS_WRITER_STATE.VSS_WS_FAILED_AT_FREEZE:
								ReportLog(restorePoint, "\t- Selected writer [{0}] is in failed state [{1}]. {2}",
									wszWriterName,
									DisplayTextLookup.stringFromWriterStatus[writerState], 
									writerInstanceName);

								return false;
						}
					}
				}
				pBackupComponents.FreeWriterStatus();

				return true;
			}
			catch (Exception ex)
			{
				ReportLog(restorePoint, "Gather Writers Status Exception: {0}", ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// Create snapshot set and record details in the backup definition
		/// </summary>
		/// <param name="backupSet"></param>
		/// <param name="restorePoint"></param>
		/// <returns></returns>
		private bool CreateSnapshotSet(BackupSet backupSet, ref RestorePoint restorePoint, ReplayManagerExtension extension)
		{
			// Builds and takes the VSS snapshot set for volumesNamesList and records the outcome
			// in the restore point. The restore point ID becomes the snapshot set ID, each volume
			// becomes a Snapshot record, and the backup component and writer metadata documents
			// are saved. Any failure after StartSnapshotSet marks the restore point Failed and
			// clears the CSV backup state. On success the backup set's last run and last success
			// times are updated.
			Guid ssSet = Guid.Empty;
			uint returnLength = 0;
			uint rval = 0;
			IVssAsync pAsync = null;

			List<string> csvVolumesArray = new List<string>();
			Dictionary<string, ReplayManagerCommon.Cluster.ClusterSharedVolumeInfo> allCsvInfo = new Dictionary<string, ReplayManagerCommon.Cluster.ClusterSharedVolumeInfo>();
			Dictionary<string, bool> licensedScs = new Dictionary<string, bool>();
			Dictionary<string, string> friendlyScNames = new Dictionary<string, string>();

			// Maps CSV volume GUID names to their cluster information. It is used both to find CSV
			// volumes in the backup and as a mount path fallback.
			VolumeUtilEx.GatherClusterSharedVolumes(allCsvInfo);

			// find all CSV volumes in backup
			foreach (string volumeItem in this.volumesNamesList)
			{
				// Keys are volume GUID names as held in volumesNamesList. The CSV full path is
				// what gets prepared.
				if (allCsvInfo.ContainsKey(volumeItem))
				{
					csvVolumesArray.Add(allCsvInfo[volumeItem].VolumeFullPath);
				}
			}

			ReportLog(backupSet, restorePoint, "Starting a new Snapshot Set");
			rval = this.pBackupComponents.StartSnapshotSet(ref ssSet);
			if (rval != VSS_S_OK)
			{
				ReportLog(backupSet, restorePoint, "VSS Backup component StartSnapshotSet failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
				if (restorePoint != null)
				{
					restorePoint.BackupState = BackupStatus.Failed;
					restorePoint.Save();
				}
				return false;
			}

			// change restore point ID to match the snapshot id
			if (restorePoint == null)
			{
				// A null restore point is created with the snapshot set ID, and an existing one is
				// renamed to it. From here on, RestorePointID and the set ID are the same.
				restorePoint = backupSet.CreateNewRestorePoint(ssSet);
			}
			else
			{
				restorePoint.ChangeRestorePointID(ssSet);
			}

			restorePoint.ExtensionOptions = backupSet.ExtensionOptions;
			restorePoint.BackupState = BackupStatus.BackupInProgress;

			restorePoint.Save();
			restorePoint.AddToReportLog("Backup Service", "Received backup set request [{0}]:[{1}], creating restore point [{2}]",
				backupSet.BackupSetID, backupSet.ExtensionName, restorePoint.RestorePointID);

			DateTime backupStartTime = DateTime.Now; 

			ReportLog(backupSet, restorePoint, "Snapshot Set created with ID : [{0}]", ssSet);


			ReportLog(backupSet, restorePoint, "Current Windows Machine Name: [{0}]", System.Environment.MachineName);

			ReportLog(backupSet, restorePoint, "Current Configured Storage Center(s):");
			
			foreach (SystemInfo info in ReplayManagerCommon.Common.XmlConfig.EnumerateSystems())
			{
				ReportLog(backupSet, restorePoint, "\tName: [{0}] Server Name: [{1}] Server Index: [{2}]  Username: [{3}]",
					info.FriendlyName, info.ServerName, info.ServerIndex, info.UserName);
			}


			// Stays null on systems other than Windows Server 2008 R2. ClearCsvVolumesBackupState
			// only walks the list on 2008 R2, and the check below tests the OS first.
			List<string> csvVolumesArrayAfterPrepare = null;
			if (WindowsUtil.IsWindowsServer2008R2())
			{
				csvVolumesArrayAfterPrepare = PrepareCsvVolumesBackupState(csvVolumesArray, allCsvInfo, this.volumesNamesList);
				// A shorter result means a CSV volume could not be prepared, so the volumes that
				// were prepared are cleared before aborting.
				if (csvVolumesArrayAfterPrepare.Count != csvVolumesArray.Count)
				{
					Logger.WriteEventError("RM Backup prepare Cluster Shared Volumes for backup failed. Possibly another backup operation on Cluster Shared Volume is active on another cluster node.");
					ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
					ReportLog(backupSet, restorePoint, "VSS Backup Prepare CSV volumes for backup failed. Aborting snapshot.");
					pBackupComponents.AbortBackup();
					restorePoint.BackupState = BackupStatus.Failed;
					restorePoint.Save();
					return false;
				}
			}
			
			VolumeUtilEx volumeInfo;
			// CreateVolumeInfo is called again when CSV volumes were prepared, since preparing can
			// rename them. Otherwise GetVolumeInfoNoRefresh supplies the information.
			if (WindowsUtil.IsWindowsServer2008R2() && csvVolumesArrayAfterPrepare.Count > 0)
			{
				volumeInfo = VolumeUtilEx.CreateVolumeInfo();
			}
			else
			{
				volumeInfo = VolumeUtilEx.GetVolumeInfoNoRefresh();
			}

			AddExtensionLogsToReport(backupDefinition, restorePoint, extension);

			foreach (string volumeName in volumesNamesList)
			{
				string volumePath = string.Empty;
				if (WindowsUtil.IsUNCPath(volumeName))
				{
					ReportLog(backupSet, restorePoint, "- Adding UNC path {0}", volumeName);
					volumePath = volumeName;
				}
				else
				{
					StringBuilder volumePathList = new StringBuilder((int)VOLUME_PATH_BUFFER_LENGTH);
					// A failed lookup is only logged. The empty result then takes the CSV
					// fallback.
					if (!GetVolumePathNamesForVolumeName(volumeName, volumePathList, VOLUME_PATH_BUFFER_LENGTH, ref returnLength))
					{
						Logger.WriteLog("GetVolumePathNamesForVolumeName failed for volume : [{0}], needed size {1} bytes, error: [0x{2:x}]", volumeName, returnLength, Marshal.GetLastWin32Error());
					}

					volumePath = volumePathList.ToString();

					if (string.IsNullOrEmpty(volumePath))
					{
						// if this is a CSV, there may be no mount point.  Use the CSV full path
						Logger.WriteLog("VolumePath is empty!");
						bool displayHelp = true;

						if (allCsvInfo == null || allCsvInfo.Count == 0)
						{
							Logger.WriteLog("No CSV Volumes were found!");
						}
						else if (allCsvInfo.ContainsKey(volumeName))
						{
							Logger.WriteLog("*** Found CSV volume");
							volumePath = allCsvInfo[volumeName].VolumeFullPath;
							displayHelp = false;
						}
						else
						{
							Logger.WriteLog("*** Can not find matching CSV volume");
						}

						if (displayHelp)
						{
							string message = "The original volume mount point for the clustered shared volume (CSV) could not be found.  This may cause difficulty when restoring the restore point, especially on a different machine.";
							Logger.WriteEventWarning(message);
							ReportLog(backupSet, restorePoint, "WARNING: {0}", message);
						}
					}

					ReportLog(backupSet, restorePoint, "- Adding volume containing {0} [{1}]", volumeName, volumePath);
				}

				string finalVolumeName = volumeName;

				// if 2012 UNC path is specified we need to normalize it
				if (WindowsUtil.IsWindows2012Up() && WindowsUtil.IsUNCPath(volumeName))
				{
					// special case here, IVssBackupComponentsEx4 is used instead of IVssBackupComponents
					IVssBackupComponentsEx4 pBackupComponentsEx = this.pBackupComponents as IVssBackupComponentsEx4;
					// The trailing backslash is added before VSS is asked for the root and logical
					// prefix. The root path VSS returns is then used both as the snapshot volume
					// and as the recorded mount point. Example: \\fs1\share becomes \\fs1\share\
					// before the call.
					if (!finalVolumeName.EndsWith("\\"))
					{
						finalVolumeName += "\\";
					}

					Logger.WriteLog("Normalizing UNC path {0}", finalVolumeName);
					string pwszRootPath;
					string pwszLogicalPath;
					uint pulSourceRootTranslation = pBackupComponentsEx.GetRootAndLogicalPrefixPaths(finalVolumeName, out pwszRootPath, out pwszLogicalPath, false);

					if (pulSourceRootTranslation != VSS_S_OK)
					{
						ReportLog(backupSet, restorePoint, "Failed to normalize UNC path [{0}] for snapshot set [{1}]. Aborting snapshot.", volumeName, ssSet);
						ReportLog(backupSet, restorePoint, "Failed,  {0}.", VssVdsErrorCode.GetErrorString(pulSourceRootTranslation));
						this.pBackupComponents.AbortBackup();
						ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
						restorePoint.BackupState = BackupStatus.Failed;
						restorePoint.Save();
						return false;
					}
					else
					{
						finalVolumeName = pwszRootPath;
						volumePath = finalVolumeName;
					}
				}

				Guid snapshotId = Guid.Empty;
				// AddToSnapshotSet returns the snapshot ID that is stored in the Snapshot record
				// below.
				rval = this.pBackupComponents.AddToSnapshotSet(finalVolumeName, System.Guid.Empty, ref snapshotId);
				// A volume already in the set is accepted, so duplicate entries in
				// volumesNamesList do not abort the backup.
				if (rval != VSS_S_OK && rval != VSS_E_OBJECT_ALREADY_EXISTS)
				{
					ReportLog(backupSet, restorePoint, "Failed to add volume [{0}] to snapshot set [{1}]. Aborting snapshot.", volumeName, ssSet);
					ReportLog(backupSet, restorePoint, "Failed,  {0}.", VssVdsErrorCode.GetErrorString(rval));
					this.pBackupComponents.AbortBackup();
					ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
					restorePoint.BackupState = BackupStatus.Failed;
					restorePoint.Save();
					return false;
				}

				Snapshot snapshot = new Snapshot();
				snapshot.SnapshotID = snapshotId;
				snapshot.RestorePointID = restorePoint.RestorePointID;
				snapshot.SourceMountPoint = volumePath;

				VolumeInfoClass info = volumeInfo.GetVolumeByMount(volumePath);
				if (info != null && info.VolumeDisks != null)
				{
					// licensing checks
					foreach (DiskInfoClass disk in info.VolumeDisks)
					{
						// Each Storage Center serial is checked once. The result and the system's
						// friendly name are cached for the license grading below.
						if (disk[DiskInfoClass.INFO_SSN] != null
							&& disk[DiskInfoClass.INFO_SSN].Length > 0
							&& !licensedScs.ContainsKey(disk[DiskInfoClass.INFO_SSN]))
						{
							// check if sc is licensed
							bool licensed = false;
							// A system that cannot be reached is recorded as unlicensed.
							var sc = ReplayManagerLib.Communication.ConnectionHandler.Connect(disk[DiskInfoClass.INFO_SSN]);
							if (sc != null)
							{
								var licInfo = StorageCenterAPI.License.LicenseFeatureObject.Get(sc, MAX_VOL_NUMBER);
								if (licInfo != null && licInfo.Enabled)
								{
									licensed = true;
								}
							}

							licensedScs.Add(disk[DiskInfoClass.INFO_SSN], licensed);
							friendlyScNames.Add(disk[DiskInfoClass.INFO_SSN], disk[DiskInfoClass.INFO_SYSNAME]);
						}
					}

					// Attributes are stored joined with |, in the order the volume information
					// lists them.
					snapshot.Attributes = string.Join("|", info.Attributes.ToArray());
					snapshot.FileSystem = info.Filesystem;
				}
				restorePoint.AddSnapshot(snapshot);
			}

			// Days since the executing assembly was installed, compared with the grace period
			// below.
			int daysInstalled = ReplayManagerCommon.Common.LicenseChecker.CheckDaysSinceInstalled(Assembly.GetExecutingAssembly().Location);

			// When the general license check fails and the grace period has passed, LicenseType is
			// 2 if every Storage Center seen is licensed, 1 if only some are, and 0 if none are or
			// none were seen. Example: three systems with two licensed give 1.
			if (!ReplayManagerCommon.Common.LicenseChecker.CheckLicense("CVSSP") && daysInstalled > REQUIRE_LICENSE_AFTER_DAYS_INSTALLED)
			{
				int licCount = 0, nolicCount = 0;
				foreach (KeyValuePair<string, bool> kvp in licensedScs)
				{
					if (!kvp.Value)
					{
						nolicCount++;
						ReportLog(backupSet, restorePoint, "[WARN] {0} (Storage Center {1}) is not licensed for Replay Manager.", friendlyScNames[kvp.Key], kvp.Key);
					}
					else
					{
						licCount++;
					}
				}

				if (licCount > 0)
				{
					if (nolicCount > 0)
					{
						restorePoint.LicenseType = 1;       // partial licensed
					}
					else
					{
						restorePoint.LicenseType = 2;           // fully licensed
					}
				}
				else
				{
					restorePoint.LicenseType = 0;
				}
			}
			else
			{
				restorePoint.LicenseType = 2;
			}

			ReportLog(backupSet, restorePoint, "Starting Prepare For Backup.");

			// PrepareForBackup, the writer status check and DoSnapshotSet must run in this order,
			// and each failure aborts the VSS backup.
			rval = this.pBackupComponents.PrepareForBackup(out pAsync);
			if (rval != VSS_S_OK)
			{
				ReportLog(backupSet, restorePoint, "VSS Backup component PrepareForBackup failed, {0}. Aborting snapshot.", VssVdsErrorCode.GetErrorString(rval));
				this.pBackupComponents.AbortBackup();
				ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
				restorePoint.BackupState = BackupStatus.Failed;
				restorePoint.Save();
				return false;
			}

			Logger.WriteLog("Starting asynchronous call status check.");
			if (!this.WaitAndCheckForAsyncCall(pAsync))
			{
				Logger.WriteLog("VSS Backup component PrepareForBackup failed to wait on async call. Aborting snapshot.");
				this.pBackupComponents.AbortBackup();
				ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
				restorePoint.BackupState = BackupStatus.Failed;
				restorePoint.Save();
				return false;
			}

			Logger.WriteLog("Asynchronous PrepareForBackup finished.");

			// Checks writers in strict mode, so a failed included writer aborts the snapshot.
			if (!this.GatherWriterStatus(restorePoint, "after Prepare For Backup", true))
			{
				ReportLog(backupSet, restorePoint, "Writers status is invalid for snapshot set. Aborting snapshot.");
				this.pBackupComponents.AbortBackup();
				ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
				restorePoint.BackupState = BackupStatus.Failed;
				restorePoint.Save();
				return false;
			}
			ReportLog(backupSet, restorePoint, "Starting Do Snapshot Set.");

			rval = this.pBackupComponents.DoSnapshotSet(out pAsync);
			if (rval != VSS_S_OK)
			{
				ReportLog(backupSet, restorePoint, "VSS Backup component Do Snapshot Set failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
				this.pBackupComponents.AbortBackup();
				ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
				restorePoint.BackupState = BackupStatus.Failed;
				restorePoint.Save();
				return false;
			}

			ReportLog(backupSet, restorePoint, "Starting Do Snapshot Set call status check.");
			if (!this.WaitAndCheckForAsyncCall(pAsync))
			{
				Logger.WriteLog("VSS Backup component DoSnapshotSet failed to wait on async call");
				this.pBackupComponents.AbortBackup();
				ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
				restorePoint.BackupState = BackupStatus.Failed;
				restorePoint.Save();
				return false;
			}

			ReportLog(backupSet, restorePoint, "Asynchronous Do Snapshot Set finished.");

			// After DoSnapshotSet the snapshot exists, so a writer failure here marks the restore
			// point Failed without calling AbortBackup.
			if (!this.GatherWriterStatus(restorePoint, "after DoSnapshot Set", true))
			{
				ReportLog(backupSet, restorePoint, "Writers status is invalid for snapshot set.");
				ClearCsvVolumesBackupState(csvVolumesArrayAfterPrepare);
				restorePoint.BackupState = BackupStatus.Failed;
				restorePoint.Save();
				return false;
			}

			// Save VSS backup document as an XML
			string backupComponentDocument;
			// The document is saved now so the restore point holds it even if BackupComplete is
			// never reached. BackupComplete saves an updated copy when the backup succeeds.
			rval = pBackupComponents.SaveAsXML(out backupComponentDocument);
			if (rval == VSS_S_OK)
			{
				restorePoint.BackupComponentDocument = backupComponentDocument;
				restorePoint.Save();
			}

			ReportLog(backupSet, restorePoint, "Snapshot set created.");

			StringBuilder sb = new StringBuilder();
			// Only writers included in the backup are kept, each document followed by the BREAK
			// marker that InitializeForRestore splits on.
			foreach (ReplayManagerCommon.VSS.VssWriter writer in WritersMetadata)
			{
				if (!writer.IsExcluded)
				{
					sb.AppendFormat("{0}<!-- BREAK -->", writer.WriterMetadataDocument);
				}
			}

			restorePoint.WriterMetadataDocument = sb.ToString();

			//CompleteTimestamp used when restoring latest rp possible when restore rp is not specified.
			restorePoint.CompleteTimeStamp = DateTime.Now;

			// non-transporatble snapshot are durable
			if (! restorePoint.Transportable)
			{
				// A non-transportable snapshot set stays on this host, so it is recorded as
				// imported, and a later import returns at once.
				restorePoint.Imported = true;
			}

			restorePoint.Save();

			// NOTE: only changed for backupSet
			backupSet = BackupSet.GetBackupSet(backupSet.BackupSetID);
			// The backup set is reloaded first, so these fields are saved onto its current record.
			backupSet.LastRun = backupStartTime;
			backupSet.LastSuccess = restorePoint.CompleteTimeStamp;
			backupSet.Save();

			return true;
		}


		/// <summary>
		/// Overload with no CSV information. The lookup of original names then finds nothing, and
		/// the CSV information is gathered again into a dictionary that is discarded.
		/// </summary>
		public static List<string> PrepareCsvVolumesBackupState(List<string> csvVolumesArray)
		{
			return PrepareCsvVolumesBackupState(csvVolumesArray, new Dictionary<string, ReplayManagerCommon.Cluster.ClusterSharedVolumeInfo>(), null);
		}

		/// <summary>
		/// Prepares each CSV volume for backup in sorted order and returns the ones that succeeded.
		/// The first failure stops the loop, so the caller detects it by comparing counts. When a
		/// volume comes back under a new GUID name, allCsvInfo is re-keyed, and volumesNamesList
		/// gets the new name in place of the old one.
		/// </summary>
		public static List<string> PrepareCsvVolumesBackupState(List<string> csvVolumesArray, Dictionary<string, ReplayManagerCommon.Cluster.ClusterSharedVolumeInfo> allCsvInfo, List<string> volumesNamesList)
		{
			bool nonCriticalFailure = true;
			List<string> csvVolumesArrayAfterPrepare;
			csvVolumesArrayAfterPrepare = new List<string>(csvVolumesArray.Count);
			// Sorts the caller's list in place.
			csvVolumesArray.Sort();

			foreach (string volumeFullName in csvVolumesArray)
			{
				// note that the value in volumesNames list (pre-this call) has the original GUID name
				string origVolumeName = string.Empty;

				foreach (ReplayManagerCommon.Cluster.ClusterSharedVolumeInfo csvInfo in allCsvInfo.Values)
				{
					if (string.Compare(csvInfo.VolumeFullPath, volumeFullName, true) == 0)
					{
						origVolumeName = csvInfo.VolumeGuidName;
						break;
					}
				}

				uint bufferLength = VOLUME_PATH_BUFFER_LENGTH;
				uint retLength = VOLUME_PATH_BUFFER_LENGTH;
				// Both buffers are allocated per volume and freed on both the failure path and the
				// success path.
				IntPtr originalVolumeName = Marshal.AllocHGlobal((int)VOLUME_PATH_BUFFER_LENGTH);
				IntPtr newVolumeName = Marshal.AllocHGlobal((int)VOLUME_PATH_BUFFER_LENGTH);

				// NOTE: the call to success does not define whether or not the device was correctly prepared.  New volume name must be gotten to determine.
				Logger.WriteLog("Calling ClusterPrepareSharedVolumeForBackup for [{0}]", volumeFullName);
				if (0 != WinInterop.ClusterPrepareSharedVolumeForBackup(volumeFullName.TrimEnd('\\'), newVolumeName, ref retLength, originalVolumeName, ref bufferLength))
				{
					// throw an error event log to help warn other nodes that may also be trying to back up this volume at the same time
					Win32Exception ex = new Win32Exception();
					Logger.WriteLog("ClusterPrepareSharedVolumeForBackup failed: [0x{0:x}] - {1}:{2}", ex.ErrorCode, ex.NativeErrorCode, ex.Message);
					Logger.WriteEventWarning("ERROR: Cluster Shared Volume '{0}' could not be prepared for backup. Volume may be in use by another backup on another node.", volumeFullName);
					Marshal.FreeHGlobal(newVolumeName);
					Marshal.FreeHGlobal(originalVolumeName);
					break;
				}

				// The name read back after the call is used as the volume's current name. An empty
				// one falls back to the original GUID name.
				string volNameAfterPrepCall = Marshal.PtrToStringUni(originalVolumeName);
				Logger.WriteLog("Original volume: {0}", origVolumeName);
				Logger.WriteLog("New volume:      {0}", volNameAfterPrepCall);

				if (string.IsNullOrEmpty(volNameAfterPrepCall))
				{
					volNameAfterPrepCall = origVolumeName;
					Logger.WriteLog("ClusterPrepareSharedVolumeForBackup did not return volume name.  Using the original");
				}

				ReplayManagerCommon.Cluster.ClusterSharedVolumeInfo csvToChange;
				// Re-keys the CSV entry under the new name, so later lookups by volume name still
				// find it.
				if (allCsvInfo.TryGetValue(origVolumeName, out csvToChange))
				{
					allCsvInfo.Remove(origVolumeName);
					csvToChange.VolumeGuidName = volNameAfterPrepCall;
					allCsvInfo[volNameAfterPrepCall] = csvToChange;
					Logger.WriteLog("Updated CSV info to match new volume name");
				}
				else
				{
					Logger.WriteLog("Unable to find CSV info in order to update to new volume name");
					nonCriticalFailure = false;
				}

				// if we changed the name.  
				// we need to refresh this volume to be consistent with CSV otherwise the volume name will not match correctly with the CSV string, but still have be correct.
				// note that the writer metadata has this original volume name.
				if (volumesNamesList != null && string.Compare(volNameAfterPrepCall, origVolumeName, true) != 0)
				{
					// remove the old orig name, because we don't need it again.
					volumesNamesList.Remove(origVolumeName);
					volumesNamesList.Add(volNameAfterPrepCall);
				}

				// if success add to list
				csvVolumesArrayAfterPrepare.Add(volumeFullName);
				Marshal.FreeHGlobal(newVolumeName);
				Marshal.FreeHGlobal(originalVolumeName);
			}

			// If any entry could not be re-keyed, the whole CSV map is gathered again.
			if (!nonCriticalFailure)
			{
				Logger.WriteLog("Because of errors updating the CSV info, we are calling VolumeUtilEx.GatherClusterSharedVolumes() again.");
				ReplayManagerCommon.Utils.VolumeUtilEx.GatherClusterSharedVolumes(allCsvInfo);
			}

			return csvVolumesArrayAfterPrepare;
		}

		/// <summary>
		/// Clears the cluster backup state on Windows Server 2008 R2 only. On other systems the
		/// list is never read, so it may be null.
		/// </summary>
		public static void ClearCsvVolumesBackupState(List<string> csvVolumesArray)
		{
			if (WindowsUtil.IsWindowsServer2008R2())
			{
				foreach (string volumeItem in csvVolumesArray)
				{
					WinInterop.ClusterClearBackupStateForSharedVolume(volumeItem);
				}
			}
		}


		/// <summary>
		/// Tells VSS how the backup ended. Each included component of each included writer gets
		/// SetBackupSucceeded with completedSuccessfully. Only on success is the backup component
		/// document saved again and BackupComplete run. The method returns completedSuccessfully
		/// unless a VSS step fails.
		/// </summary>
		private bool BackupComplete(RestorePoint restorePoint, bool completedSuccessfully)
		{
			uint rval = 0;
			if (bComponentSelectionEnabled)
			{
				// Notify backup components success
				foreach (ReplayManagerCommon.VSS.VssWriter writer in WritersMetadata)
				{
					if (!writer.IsExcluded)
					{
						foreach (ReplayManagerCommon.VSS.VssComponent component in writer.Components)
						{
							if (!component.IsExcluded)
							{
								// The component is identified by writer instance, writer ID, type,
								// logical path and name, matching the AddComponent call in
								// GatherVolumeInfo.
								rval = pBackupComponents.SetBackupSucceeded(writer.InstanceId, writer.ID, component.ComponentType, component.LogicalPath, component.Name, completedSuccessfully);
								if (rval != VSS_S_OK)
								{
									ReportLog(restorePoint, "VSS Backup component SetBackupSucceeded failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
									restorePoint.BackupState = BackupStatus.Failed;
									return false;
								}
								ReportLog(restorePoint, "Writer [{0}], component [{1}] notified backup complete", writer.Name, component.Name);
							}
						}
					}
				}
			}

			// Save information about the backup which would be required during restore
			if (completedSuccessfully && restorePoint != null)
			{
				ReportLog(restorePoint, "Saving XML backup info");
				string backupComponentDocument;
				// A failed save is only logged and written as an event. The method still goes on
				// to BackupComplete and can return true.
				rval = pBackupComponents.SaveAsXML(out backupComponentDocument);
				if (rval == VSS_S_OK)
				{
					restorePoint.BackupComponentDocument = backupComponentDocument;
					restorePoint.Save();
				}
				else
				{
					ReportLog(restorePoint, "Error saving backup information, [0x{0:x}]", rval);
					Logger.WriteEventError("Error saving backup information. Request for backup document from VSS returned the error code 0x{0:x}.\r\n\r\nRestore from this backup will not be possible.", rval);
				}

				IVssAsync pAsync = null;
				ReportLog(restorePoint, "Starting asynchronous Backup Complete.");
				rval = pBackupComponents.BackupComplete(out pAsync);
				if (rval != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Backup component BackupComplete failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					return false;
				}
				Logger.WriteLog("Starting asynchronous call status check.");
				if (!this.WaitAndCheckForAsyncCall(pAsync))
				{
					Logger.WriteLog("VSS Backup component BackupComplete failed to wait on async call");
					return false;
				}
				ReportLog(restorePoint, "Backup Complete finished.");
				GatherWriterStatus(restorePoint, "after Backup Complete",false);
			}

			return completedSuccessfully;
		}

		/// <summary>
		/// Deletes, with force, the VSS snapshot set whose ID is the restore point ID. Success and
		/// a set that no longer exists both return true.
		/// </summary>
		private bool DeleteSelectedRestorePoint(RestorePoint restorePoint)
		{
			ReportLog(restorePoint, "Deleting shadow copy set [{0}]", restorePoint.RestorePointID);
			uint rval = 0;
			int deletedSnapshots = 0;
			Guid undeletedSnapshotID = Guid.Empty;
			int retryCount = 1;

			// for creating non-moveable backup sets (all paths are specified as UNC shares)
			// handle the deleting and retry differently - in some cases when masking is involved
			// writers need to be in BackupComplete state and the system is not resycning its state
			// given this use case, need to apply a more aggressive retry policy. NOTE: this retry only applies to
			// none movable backup sets!
			if (IsRestorePointAllSMB(restorePoint))
			{
				retryCount = 2;
			}

			// Example: an ordinary restore point starts at 1, so its first failure returns false.
			// An all-SMB one starts at 2, so after a first failure it waits 3 seconds and tries
			// once more.
			while (retryCount > 0)
			{
				Logger.WriteLog("Attempting to delete shadow copy set [{0}]", restorePoint.RestorePointID);
				// Deleting by set ID removes all snapshots of the set together. deletedSnapshots
				// and undeletedSnapshotID report what VSS managed.
				rval = pBackupComponents.DeleteSnapshots(restorePoint.RestorePointID, VSS_OBJECT_TYPE.VSS_OBJECT_SNAPSHOT_SET, true, ref deletedSnapshots, out undeletedSnapshotID);
				if (rval == VSS_S_OK || rval == VSS_E_OBJECT_NOT_FOUND)
					break;
				else
				{
					// try only once for all other backup types
					if (retryCount == 1)
					{
						ReportLog(restorePoint, "Error while deleting shadow copies...");
						ReportLog(restorePoint, "\tLast shadow copy [{0}] could not be deleted, {1}]", undeletedSnapshotID, VssVdsErrorCode.GetErrorString(rval));
						return false;
					}

					Logger.WriteLog("Error deleting shadow copy set [{0}], Reason: {1}, trying again...", restorePoint.RestorePointID, VssVdsErrorCode.GetErrorString(rval));
					// wait for failures to subside
					System.Threading.Thread.Sleep(3000);
				}

				retryCount--;
			}
			Logger.WriteLog("Deleted shadow copy [{0}], {1}, last shadow copy [{2}]", restorePoint.RestorePointID, VssVdsErrorCode.GetErrorString(rval), undeletedSnapshotID);
			return true;
		}

		/// <summary>
		/// True when every snapshot's ExposedMountPoint is a UNC path, and also for a restore point
		/// with no snapshots.
		/// </summary>
		private bool IsRestorePointAllSMB(RestorePoint restorePoint)
		{
			foreach (Snapshot snapshot in restorePoint.Snapshots)
			{
				if (!WindowsUtil.IsUNCPath(snapshot.ExposedMountPoint))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Runs the CSV pass before the UNC pass for each writer. The UNC pass only touches
		/// descriptors that still have no affected volume.
		/// </summary>
		private void UpdateAffectedVolumes(List<ReplayManagerCommon.VSS.VssWriter> writers)
		{
			if (writers == null || writers.Count == 0) return;

			foreach (ReplayManagerCommon.VSS.VssWriter writer in writers)
			{
				UpdateAffectedVolumesCSV(writer);
				UpdateAffectedVolumesUNC(writer);
			}
		}

		/// <summary>
		/// Runs only on Windows Server 2008 R2 and 2012 or later. For each file descriptor it picks
		/// the longest known mount point that the path contains, or equals once its trailing
		/// backslash is removed, and records that volume's device ID. A component's AffectedVolumes
		/// is replaced only when at least one descriptor matched.
		/// </summary>
		private void UpdateAffectedVolumesCSV(ReplayManagerCommon.VSS.VssWriter writer)
		{
			if (!WindowsUtil.IsWindowsServer2008R2() && !WindowsUtil.IsWindows2012Up()) return;

			VolumeUtilEx volumeInfo = VolumeUtilEx.GetVolumeInfoNoRefresh();

			foreach (ReplayManagerCommon.VSS.VssComponent component in writer.Components)
			{
				List<string> parentVolumes = new List<string>();

				foreach (ReplayManagerCommon.VSS.VssFileDescriptor fd in component.Descriptors)
				{
					string filePath = fd.Path;
					string mountPoint = string.Empty;
					foreach (var vol in volumeInfo.VolumeInformation)
					{
						foreach (var vol_mount in vol.VolumeMountPoints)
						{
							if (filePath.ToUpper().Contains(vol_mount.ToUpper())
								|| string.Compare(filePath, vol_mount.TrimEnd('\\'), true) == 0)
							{
								// Example: for C:\ClusterStorage\Volume1\VMs, both C:\ and
								// C:\ClusterStorage\Volume1\ match, and the longer one wins.
								if (vol_mount.Length > mountPoint.Length)
								{
									mountPoint = vol_mount;
								}
							}
						}
					}

					if (!string.IsNullOrEmpty(mountPoint))
					{
						var info = volumeInfo.GetVolumeByMount(mountPoint);
						string affectedVolume = info.VolumeDeviceID;
						fd.AffectedVolume = affectedVolume;
						if (!parentVolumes.Contains(affectedVolume))
						{
							parentVolumes.Add(affectedVolume);
						}
					}
				}

				// if we did update the parent volume, save the new parent volume(s) the component is associated with
				if (parentVolumes.Count > 0)
				{
					component.AffectedVolumes.Clear();
					component.AffectedVolumes.AddRange(parentVolumes);
				}
			}
		}

		/// <summary>
		/// For descriptors on UNC paths that have no affected volume yet, the path root becomes the
		/// affected volume. Example: \\fs1\vms\disk1 gives \\fs1\vms.
		/// </summary>
		private void UpdateAffectedVolumesUNC(ReplayManagerCommon.VSS.VssWriter writer)
		{
			foreach (ReplayManagerCommon.VSS.VssComponent component in writer.Components)
			{
				List<string> volumes = new List<string>();

				foreach (ReplayManagerCommon.VSS.VssFileDescriptor fd in component.Descriptors)
				{
					if (string.IsNullOrEmpty(fd.AffectedVolume) && WindowsUtil.IsUNCPath(fd.Path))
					{
						string path = Path.GetPathRoot(fd.Path);
						if (!volumes.Contains(path))
						{
							volumes.Add(path);
						}
					}
				}

				// if we did update the parent volume, save the new parent volume(s) the component is associated with
				if (volumes.Count > 0)
				{
					component.AffectedVolumes.Clear();
					component.AffectedVolumes.AddRange(volumes);
				}
			}
		}

        /// <summary>
        /// Imports the snapshot set named in the backup component document given at initialization,
        /// then marks the restore point imported.
        /// </summary>
        private bool ImportSnapshotSet(RestorePoint restorePoint)
        {
            uint rval = 0;
            IVssAsync pAsync = null;
            ReportLog(restorePoint, "Importing the transportable snapshot set ... ");
            rval = pBackupComponents.ImportSnapshots(out pAsync);
            if (rval != VSS_S_OK)
            {
                ReportLog(restorePoint, "VSS Backup component ImportSnapshots failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
                return false;
            }

            // waiting for the async operation to finish
            Logger.WriteLog("Starting asynchronous call status check.");
            if (!this.WaitAndCheckForAsyncCall(pAsync))
            {
                ReportLog(restorePoint, "VSS Backup component ImportSnapshots failed to wait on async call");
                return false;
            }
            int rs = 0;
            rval = 0;
            // Read as unsigned, this test catches VSS_S_ASYNC_CANCELLED itself and every failure
            // code, since those have the high bit set.
            if (pAsync.QueryStatus(out rval, ref rs) == VSS_S_OK && rval >= VSS_S_ASYNC_CANCELLED)
            {
                ReportLog(restorePoint, "Shadow copy set import failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
                return false;
            }
            ReportLog(restorePoint, "Shadow copy set successfully imported.");
            restorePoint.Imported = true;
            restorePoint.Save();
            return true;
        }

		/// <summary>
		/// Restores a shadow copy set. 
		/// </summary>
		/// <param name="restorePoint"></param>
		/// <param name="isResync"></param>
		/// <param name="diskSign"></param>
		/// <param name="pathDictionary"></param>
		/// <param name="progress">progress dialog</param>
		/// <returns>operation status</returns>
        private bool RestoreBackupSet(RestorePoint restorePoint, List<ComponentInfo> componentExcludeList, bool isResync, bool diskSign, Dictionary<Guid, string> pathDictionary, IProgressReporter progress)
		{
			// Restore and resync share this sequence: the extension pre-check, component
			// selection, the recovery set for a resync, path redirection, PreRestore, writer and
			// extension checks, the file restore or resync itself, PostRestore, and the final
			// writer and extension checks. PostRestore runs even when the restore itself failed.
			string origProgText = string.Empty;
			string formatStr = "{0}";
			if (progress != null)
			{              
				origProgText = progress.ProgressText;
				// Example: with progress text Restoring SQL, later stages show Restoring SQL -
				// Performing File Restore.
				formatStr = origProgText + " - {0}";
			}

            SetProgressMessage(progress, "Performing pre-restore checks");
            // When the extension fails this check and has already set a FailureReason, that text
            // goes to the report. Otherwise a general message is set.
            if (!extension.InitRestoreCheck(restorePoint, componentExcludeList, writerListForRestore, isResync, diskSign,
                pathDictionary, progress))
            {
                string message = "The pre-restore check failed.  Please see the event logs on the server for more information.";
                if (progress != null)
                {
                    if (string.IsNullOrEmpty(progress.FailureReason))
                    {
                        SetProgressFailureMessage(progress, message);
                    }
                    else
                    {
                        message = progress.FailureReason;
                    }
                }

                ReportLog(restorePoint, message);
                return false;
            }

			// Backup privileges are enabled before components are selected. If either step fails,
			// the initialization failure is reported.
			if (WinInterop.SetBackupPrivileges() && InitializeWriterComponentsForRestore(restorePoint, componentExcludeList))
			{
				IVssAsync pAsync = null;
				uint rval = 0;
				if (isResync)
				{
					// special case here, IVssBackupComponentsEx3 is used instead of IVssBackupComponents
					IVssBackupComponentsEx3 pBackupComponentsEx = this.pBackupComponents as IVssBackupComponentsEx3;
					// A resync needs the Ex3 interface. Without it the resync stops before
					// anything is changed.
					if (pBackupComponentsEx == null)
					{
						ReportLog(restorePoint, " Unable to get IVssBackupComponentsEx3 interface to perform resync.");
						SetProgressFailureMessage(progress, "Unable to get IVssBackupComponentsEx3 interface to perform resync");
						return false;
					}

					// add snapshots here for resync
					foreach (Guid shadowCopyID in pathDictionary.Keys)
					{
						string destinationPath = string.Empty;
						if (pathDictionary.ContainsKey(shadowCopyID))
						{
							destinationPath = pathDictionary[shadowCopyID];
						}
						ReportLog(restorePoint, " Resyncing shadow copy [{0}] to '{1}'", shadowCopyID, destinationPath);

						// An empty destination is passed to VSS as null.
						rval = pBackupComponentsEx.AddSnapshotToRecoverySet(shadowCopyID, 0, (string.IsNullOrEmpty(destinationPath)) ? null : destinationPath);
						if (rval != VSS_S_OK)
						{
							ReportLog(restorePoint, "Error adding snapshot to resynchronization list. {0}", VssVdsErrorCode.GetErrorString(rval));
							SetProgressFailureMessage(progress, "Error adding snapshot to resynchronization list");
							return false;
						}
					}
				}

				// Redirects restore paths where files now live elsewhere on this system, before
				// component locations are registered.
				UpdateFilePaths(WritersMetadata, writerListForRestore, extension);
			
				bool doSetComponentLocation;
				extension.OnBeforePreRestore(pBackupComponents, restorePoint, writerListForRestore, out doSetComponentLocation);
				// The extension decides whether new target locations are registered. A resync
				// never registers them.
				if (doSetComponentLocation && !isResync)
				{
					SetComponentLocations(pBackupComponents, writerListForRestore);
				}

				// PreRestore must follow component selection and target registration.
				rval = pBackupComponents.PreRestore(out pAsync);
				if (rval != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Restore PreRestore failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					SetProgressFailureMessage(progress, "VSS Restore PreRestore failed");
					return false;
				}
				Logger.WriteLog("Waiting for VSS PreRestore check to complete.");

				if (!WaitAndCheckForAsyncCall(pAsync))
				{
					ReportLog(restorePoint, "VSS Restore PreRestore failed to wait on async call");
					SetProgressFailureMessage(progress, "VSS Restore PreRestore failed");
					return false;
				}

				// Selected writers must not be in a failed state after PreRestore, before the
				// extension's own check runs.
				bool writersOK = GatherSelectedWriterStatus(restorePoint, writerListForRestore);
				if (writersOK)
				{
                    if (!extension.PreRestoreCheck(restorePoint, componentExcludeList, isResync, diskSign, pathDictionary, progress))
                    {
                        string message = "The pre-restore check failed.  Please see the event logs on the server for more information.";
                        if (progress != null)
                        {
                            if (string.IsNullOrEmpty(progress.FailureReason))
                            {
                                SetProgressFailureMessage(progress, message);
                            }
                            else
							{
								message = progress.FailureReason;
							}
                        }

                        ReportLog(restorePoint, message);
                        return false;
                    }
				}
				else
				{
					ReportLog(restorePoint, "VSS Restore writer has bad status for restore.");
					SetProgressFailureMessage(progress, "VSS Restore writer has bad status for restore");
					return false;
				}

                bool ret;
				if (isResync)
				{
					SetProgressMessage(progress, string.Format(formatStr, "Performing Resync"));
					ret = PerformResync(diskSign);
				}
				else
				{
					SetProgressMessage(progress, string.Format(formatStr, "Performing File Restore"));
					extension.OnBeforeRestoreFiles();
					ret = PerformFileRestore(restorePoint);
					extension.OnAfterRestoreFiles();
				}

				// PostRestore runs whatever ret is. A failed restore is returned only after
				// PostRestore and the extension's OnAfterPostRestore.
				rval = pBackupComponents.PostRestore(out pAsync);
				if (rval != VSS_S_OK)
				{
					ReportLog(restorePoint, "VSS Restore PostRestore failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
					SetProgressFailureMessage(progress, "VSS Restore PostRestore failed");
					return false;
				}
				Logger.WriteLog("Waiting for VSS PostRestore check to complete.");

				if (!WaitAndCheckForAsyncCall(pAsync))
				{
					ReportLog(restorePoint, "VSS Restore PostRestore failed to wait on async call");
					SetProgressFailureMessage(progress, "VSS Restore PostRestore failed");
					return false;
				}

				extension.OnAfterPostRestore(restorePoint, ret);

				if (!ret)
				{
					// return early of file restore was not success
					ReportLog(restorePoint, "VSS Restore completed with failure");
					SetProgressFailureMessage(progress, "VSS Restore completed with failure");
					return false;
				}

				bool postRestoreCheck = extension.PostRestoreCheck(restorePoint);
				if (!postRestoreCheck)
				{
					ReportLog(restorePoint, "Post Restore Check failed");
				}

				// The single & makes the writer status check run even when the extension's
				// post-restore check has already failed.
				bool result = (GatherSelectedWriterStatus(restorePoint, writerListForRestore) & postRestoreCheck);
				if (result)
				{
					// record last restore event on Snapshot
					restorePoint.RestoreTime = DateTime.Now;

					ReportLog(restorePoint, "VSS Restore completed with success");
				}
				else
				{
					ReportLog(restorePoint, "VSS Restore completed with failure");
				}
				return result;
			}
			else
			{
				SetProgressFailureMessage(progress, "Initialize Writer Components For Restore failed");
				return false;
			}
		}
		
		/// <summary>
		/// Initialize Writer Components For Restore
		/// </summary>
		/// <returns>operation status</returns>
		private bool InitializeWriterComponentsForRestore(RestorePoint restorePoint, List<ComponentInfo> componentExcludeList)
		{
			// Selects the components to restore. All components start excluded, and writers that
			// never support restore stay excluded. In every other writer, each selectable
			// component that matches an included ComponentInfo is un-excluded and marked selected
			// for restore in VSS. A failed SetSelectedForRestore stops the selection.
			ReportLog(restorePoint, "Initializing writer components for restore");
			try
			{
				BackupSet backupSet = BackupSet.GetBackupSet(restorePoint.BackupSetID);
				if (backupSet == null)
				{
					Logger.WriteEventError("Restore operation failed. Backup definition for restore point was not found.");
					return false;
				}

                // Included components are the restore point's selected components minus those the
                // extension finds in the exclude list.
                List<ComponentInfo> componentIncludeList = new List<ComponentInfo>();

                foreach (RestorePointComponentInfo selectedComponent in restorePoint.SelectedComponents)
                {
                    if (extension.IsComponentInExcludeList(selectedComponent, componentExcludeList))
                    {
                        Logger.WriteLog("Excluding component {0}:{1}", selectedComponent.Name, selectedComponent.Caption);
                    }
                    else
                    {
                        componentIncludeList.Add(selectedComponent);
                    }
                }

				foreach (ReplayManagerCommon.VSS.VssWriter writerItem in writerListForRestore)
				{
					foreach (ReplayManagerCommon.VSS.VssComponent componentItem in writerItem.Components)
					{
						// Every component starts excluded, and only matched ones are switched back
						// on below.
						componentItem.IsExcluded = true;
					}
				}

                // The extension sees the live writers before selection begins.
                extension.PrepRestoreComponents(backupSet, restorePoint, WritersMetadata.AsReadOnly());
				
				foreach (ReplayManagerCommon.VSS.VssWriter writerItem in writerListForRestore)
				{
					if (writerItem.SupportRestore == MsStorLib.VSS.VSS_WRITERRESTORE_ENUM.VSS_WRE_NEVER)
					{
						ReportLog(restorePoint, "Excluding writer [{0}] since it does not support restore events", writerItem.Name);
						writerItem.IsExcluded = true;
					}
					else
					{
						ReportLog(restorePoint, "Writer [{0}] is included in restore", writerItem.Name);
						writerItem.IsExcluded = false;
						foreach (ReplayManagerCommon.VSS.VssComponent componentItem in writerItem.Components)
						{
							Logger.WriteLogDebug("------- Checking component {0}", componentItem.FullPath);
							if (componentItem.IsSelectable)
							{
								foreach (ComponentInfo selectedComponent in componentIncludeList)
								{
									Logger.WriteLogDebug("------- Checking componentinfo {0}", selectedComponent.Name);
									
									if (extension.IsMatchingComponent(writerItem, selectedComponent, componentItem))
									{
										ReportLog(restorePoint, "\t\tSelect component [{0}:{1}]", selectedComponent.DisplayName, componentItem.FullPath);
										componentItem.IsExcluded = false;
										uint rval = pBackupComponents.SetSelectedForRestore(writerItem.ID, componentItem.ComponentType, componentItem.LogicalPath, componentItem.Name, true);

										Logger.WriteLog("Component '{0}' SetSelectedForRestore returned {1}", componentItem.LogicalPath, VssVdsErrorCode.GetErrorString(rval));
										if (rval != VSS_S_OK)
										{
											ReportLog(restorePoint, "Initialize Writer Components For Restore failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
											return false;
										}

										// One match is enough, so later ComponentInfo entries are
										// not tried for this component.
										break;
									}
								}
							}

						}
					}
				}

                foreach (var writer in writerListForRestore)
                {
                    Logger.WriteLogDebug("----");
                    Logger.WriteLogDebug("Writer {0}", writer.Name);
                    foreach (var component in writer.Components)
                    {
                        Logger.WriteLogDebug("\tComponent {0} excluded {1}", component.FullPath, component.IsExcluded);
                    }
                }
				return true;
			}
			catch (Exception ex)
			{
				ReportLog(restorePoint, "Initialize Writer Components For Restore Exception: {0}", ex.ToString());
				return false;
			}
		}
		
		/// <summary>
		/// Performs file restore
		/// </summary>
		/// <returns>operation status</returns>
		private bool PerformFileRestore(RestorePoint restorePoint)
		{
			// Restores each included component of each included writer through the extension and
			// reports each component's outcome to VSS. It returns false if any RestoreFiles call
			// did not restore everything, but still works through the rest.
			bool result = true;

			ReportLog(restorePoint, "Set restore status for all components for restore");
			foreach (ReplayManagerCommon.VSS.VssWriter writer in writerListForRestore)
			{
				if (!writer.IsExcluded)
				{
					// refresh CSV state for the writer about to be restored
					Version win2K8R2 = new Version(6, 1, 0, 0);
					// On Windows Server 2008 R2 and later, volume information and the writer's CSV
					// affected volumes are refreshed just before its files are restored.
					if (Environment.OSVersion.Version >= win2K8R2)
					{
						VolumeUtilEx.CreateVolumeInfo();
						this.UpdateAffectedVolumesCSV(writer);
					}

					ReportLog(restorePoint, "\tWriter [{0}] restore", writer.Name);
					foreach (ReplayManagerCommon.VSS.VssComponent componentItem in writer.Components)
					{
						if (componentItem.IsExcluded)
						{
							ReportLog(restorePoint, "\t\texcluded component [{0}]", componentItem.FullPath);
						}
						else
						{
							ReportLog(restorePoint, "\t\tselected component [{0}]", componentItem.FullPath);

							// The exclusion filters are the writer's excluded file descriptors as
							// lower-case path\filespec strings. Example: D:\Data with *.tmp gives
							// d:\data\*.tmp.
							List<string> databaseFilters = new List<string>(writer.ExcludeFiles.Count);
							foreach (ReplayManagerCommon.VSS.VssFileDescriptor descriptor in writer.ExcludeFiles)
							{
								databaseFilters.Add(string.Format(@"{0}\{1}", descriptor.Path.ToLower(), descriptor.Filespec.ToLower()));
							}

							VSS_FILE_RESTORE_STATUS fileRestoreStatus = VSS_FILE_RESTORE_STATUS.VSS_RS_ALL;
							Logger.WriteEvent("Performing restore of '{0}'.\r\n\r\nWriter: {1}\r\nName: {2}\r\nLogical Path: {3}\r\nCaption: {4}\r\n",
								componentItem.FullPath, componentItem.WriterName, componentItem.Name, componentItem.LogicalPath, componentItem.Caption);

							fileRestoreStatus = extension.RestoreFiles(componentItem, databaseFilters, snapshotProperties, restorePoint);

							Logger.WriteLog("RestoreFiles Result: {0}", fileRestoreStatus);

							if (fileRestoreStatus != VSS_FILE_RESTORE_STATUS.VSS_RS_ALL)
							{
								result = false;
							}
							else
							{
								// valid case for this to happen:
								// - exchange - database restored but transaction logs not restored
								// - sql server - same thing
								foreach(var descComp in writer.Components)
								{
									// Non-selectable, non-top-level descendants are un-excluded
									// only for their own RestoreFiles call and are excluded again
									// right after it.
									if(!descComp.IsTopLevel && !descComp.IsSelectable && componentItem.IsAncestorOf(descComp))
									{
										descComp.IsExcluded = false;
										ReportLog(restorePoint, "\t\trestoring non-selectable descendent component data [{0}]", descComp.FullPath);
										fileRestoreStatus = extension.RestoreFiles(descComp, databaseFilters, snapshotProperties, restorePoint);
										Logger.WriteLog("RestoreFiles Result: {0}", fileRestoreStatus);
										if (fileRestoreStatus != VSS_FILE_RESTORE_STATUS.VSS_RS_ALL)
										{
											result = false;
										}
										descComp.IsExcluded = true;
									}
								}
							}

							uint rval = pBackupComponents.SetFileRestoreStatus(writer.ID, componentItem.ComponentType, componentItem.LogicalPath, componentItem.Name, fileRestoreStatus);
							// A failed status report is only logged and does not change the
							// result.
							if (rval != VSS_S_OK)
							{
								ReportLog(restorePoint, "VSS Restore SetFileRestoreStatus failed, {0}. Exiting...", VssVdsErrorCode.GetErrorString(rval));
							}
						}
					}
				}
				
			}
			return result;
		}
		
		/// <summary>
		/// Performs resync
		/// </summary>
		/// <returns>operation status</returns>
		private bool PerformResync(bool changeDiskSignature)
		{
			
			// Asks VSS to recover the whole recovery set, and with changeDiskSignature adds the
			// identity revert option to the no-volume-check option. Success is S_OK or
			// VSS_S_ASYNC_FINISHED.
			IVssAsync pAsync = null;
			VSS_RECOVERY_OPTIONS recoverFlags;
			if (changeDiskSignature)
			{
				recoverFlags = VSS_RECOVERY_OPTIONS.VSS_RECOVERY_REVERT_IDENTITY_ALL | VSS_RECOVERY_OPTIONS.VSS_RECOVERY_NO_VOLUME_CHECK;
			}
			else
			{
				recoverFlags = VSS_RECOVERY_OPTIONS.VSS_RECOVERY_NO_VOLUME_CHECK;
			}

			// The cast throws if the object lacks the Ex3 interface. RestoreBackupSet already
			// checked for it before adding snapshots.
			uint rval = ((IVssBackupComponentsEx3)pBackupComponents).RecoverSet((uint)recoverFlags, out pAsync);
			if (rval != VSS_S_OK)
			{
				Logger.WriteLog("Error initiating snapshot resynchronization. {0}", VssVdsErrorCode.GetErrorString(rval));
				return false;
			}

			uint hrStatus = 0;
			int rsvd = 0;

			Logger.WriteLog(" Waiting for async operation to complete...");
			// int.MaxValue milliseconds is about 24.8 days.
			rval = pAsync.Wait(int.MaxValue);
			if (rval != VSS_S_OK)
			{
				Logger.WriteLog("Error waiting for snapshot resynchronization to complete. {0}", VssVdsErrorCode.GetErrorString(rval));
				return false;
			}

			rval = pAsync.QueryStatus(out hrStatus, ref rsvd);
			if (rval != VSS_S_OK)
			{
				Logger.WriteLog("Error getting snapshot resynchronization status. {0}", VssVdsErrorCode.GetErrorString(rval));
				return false;
			}

			switch (hrStatus)
			{
				case VSS_S_OK:
				case VSS_S_ASYNC_FINISHED:
					return true;
			}
			Logger.WriteLog("Error during snapshot resynchronization. {0}", VssVdsErrorCode.GetErrorString(hrStatus));

			return false;
		}
		
		/// <summary>
		/// Registers new restore targets for file descriptors whose RestorePath differs from their
		/// Path. Included components qualify, and so does an excluded non-selectable component
		/// whose included ancestor appeared earlier in the same writer; that component's targets
		/// are registered under the ancestor. AddNewTarget results are only logged.
		/// </summary>
		private static void SetComponentLocations(IVssBackupComponents pBackupComponents, List<ReplayManagerCommon.VSS.VssWriter> writerListForRestore)
		{
			List<ReplayManagerCommon.VSS.VssComponent> selectedComponentList = new List<ReplayManagerCommon.VSS.VssComponent>();
			foreach (ReplayManagerCommon.VSS.VssWriter writerItem in writerListForRestore)
			{
				if (!writerItem.IsExcluded)
				{
					foreach (ReplayManagerCommon.VSS.VssComponent componentItem in writerItem.Components)
					{
						bool isAncestorIncluded = false;
						ReplayManagerCommon.VSS.VssComponent ancestor = null;

						if (componentItem.IsExcluded)
						{
							isAncestorIncluded = false;
							ancestor = null;
							if (!componentItem.IsSelectable)
							{
								// Only components already placed in selectedComponentList can
								// serve as ancestors, so a parent must come before its children in
								// the writer's component list.
								foreach (ReplayManagerCommon.VSS.VssComponent tempComp in selectedComponentList)
								{
									if (tempComp.IsAncestorOf(componentItem) && !tempComp.IsExcluded)
									{
										ancestor = tempComp;
										isAncestorIncluded = true;
										break;
									}
								}
							}
							// An excluded component without an included ancestor is skipped
							// entirely.
							if (!isAncestorIncluded) continue;
						}

						selectedComponentList.Add(componentItem);

						foreach (ReplayManagerCommon.VSS.VssFileDescriptor descriptor in componentItem.Descriptors)
						{
							if (!string.IsNullOrEmpty(descriptor.RestorePath) && descriptor.RestorePath != descriptor.Path)
							{
								ReplayManagerCommon.VSS.VssComponent comp = componentItem;
								if (isAncestorIncluded && ancestor != null)
								{
									comp = ancestor;
								}
								uint rval = pBackupComponents.AddNewTarget(writerItem.ID, comp.ComponentType, comp.LogicalPath, comp.Name, descriptor.Path, descriptor.Filespec, descriptor.IsRecursive, descriptor.RestorePath);
								Logger.WriteLogDebug("AddNewTarget for {0}|{1} returned, {2}.", comp.LogicalPath, descriptor.Filespec, VssVdsErrorCode.GetErrorString(rval));
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Updates Components File Paths and adds Volume descriptors
		/// </summary>
		/// <param name="writerList">list of VSS metadata for writers of interest</param>
		/// <param name="writerListForRestore">list of VSS metadata for writers collected on this system for restore</param>
		private static void UpdateFilePaths(List<ReplayManagerCommon.VSS.VssWriter> writerList, List<ReplayManagerCommon.VSS.VssWriter> writerListForRestore, ReplayManagerExtension extension)
		{
			// remove duplicate entries
			List<Guid> processedWriters = new List<Guid>();
			// For each included restore writer, each distinct component path and each descriptor,
			// looks up the matching live descriptor. Exactly one match sets RestorePath, while
			// zero or several leave the original path. An exception is logged and ends the update.
			List<string> processedComponentPaths = new List<string>();

			try
			{
				foreach (ReplayManagerCommon.VSS.VssWriter writerListForRestoreItem in writerListForRestore)
				{
					// Each writer ID is handled once, even if several entries share it.
					if (!writerListForRestoreItem.IsExcluded && !processedWriters.Contains(writerListForRestoreItem.ID))
					{
						processedWriters.Add(writerListForRestoreItem.ID);
						ReplayManagerCommon.VSS.VssWriter writer = null;

						foreach (ReplayManagerCommon.VSS.VssWriter metadataListItem in writerList)
						{
							// The live writer is found by writer ID, not by instance ID.
							if (metadataListItem.ID == writerListForRestoreItem.ID)
							{
								writer = metadataListItem;
								break;
							}
						}

						if (writer == null)
						{
							Logger.WriteLog("Restore writer not found");
						}
						else
						{
							foreach (ReplayManagerCommon.VSS.VssComponent writerComponent in writerListForRestoreItem.Components)
							{
								// Components without descriptors, or whose full path was already
								// handled, are skipped.
								if (writerComponent.Descriptors.Count != 0 && !processedComponentPaths.Contains(writerComponent.FullPath))
								{
									processedComponentPaths.Add(writerComponent.FullPath);
									ReplayManagerCommon.VSS.VssComponent matchingWriterFileDescriptor = extension.FindMatchingComponentForRestoreUpdateFilePaths(writer.Components, writerComponent);
									if (matchingWriterFileDescriptor == null)
									{
										Logger.WriteLog("Component not found:  FullPath=[{0}], Name=[{1}]",
											writerComponent.FullPath, writerComponent.Name);
									}
									else
									{
										foreach (ReplayManagerCommon.VSS.VssFileDescriptor fileDescriptor in writerComponent.Descriptors)
										{
											List<ReplayManagerCommon.VSS.VssFileDescriptor> restoreDescriptorList;
											restoreDescriptorList = FindMatchingRestoreFilesForComponentFile(fileDescriptor, matchingWriterFileDescriptor.Descriptors);

											if (restoreDescriptorList.Count == 0)
											{
												Logger.WriteLog("File descriptor not found for component '{0}'.  Component will be restored to original path.", fileDescriptor.Filespec);
											}
											else if (restoreDescriptorList.Count == 1)
											{
												fileDescriptor.RestorePath = restoreDescriptorList[0].Path;
											}
											else
											{
												Logger.WriteLog("Multiple matching file descriptors found for component '{0}'.  Component will be restored to original path.", fileDescriptor.Filespec);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLog(ex.ToString());
			}
		}

		/// <summary>
		/// Can return multiple descriptors that exactly match (ambiguous case) or an empty list
		/// </summary>
		/// <param name="fileDescriptor">Descriptor to find matches for</param>
		/// <param name="restoreComponentDescriptors">Descriptors to match against</param>
		/// <returns></returns>
		private static List<ReplayManagerCommon.VSS.VssFileDescriptor> FindMatchingRestoreFilesForComponentFile(ReplayManagerCommon.VSS.VssFileDescriptor fileDescriptor, List<ReplayManagerCommon.VSS.VssFileDescriptor> restoreComponentDescriptors)
		{
			// Only descriptors with the same Filespec, compared with case, are scored. The score
			// counts every pair of equal path segments, ignoring case. Example: D:\SQL\Data scores
			// 2 against E:\SQL\Data, while E:\Logs scores 0 and is dropped. All descriptors tied
			// for the best non-zero score are returned.
			int mostMatches = 0;
			List<ReplayManagerCommon.VSS.VssFileDescriptor> bestMatches = new List<ReplayManagerCommon.VSS.VssFileDescriptor>();

			string[] stringArray = fileDescriptor.Path.Split('\\');
			foreach (ReplayManagerCommon.VSS.VssFileDescriptor restoreDesc in restoreComponentDescriptors)
			{
				if (String.Compare(fileDescriptor.Filespec, restoreDesc.Filespec) == 0)
				{
					string[] restoreStringArray = restoreDesc.Path.Split('\\');
					
					int matches = 0;
					for (int i = 0; i < stringArray.Length; i++)
					{
						for (int j = 0; j < restoreStringArray.Length; j++)
						{
							if (string.Compare(stringArray[i], restoreStringArray[j], true) == 0)
							{
								matches++;
							}
						}
					}

					if (matches != 0)
					{
						// keep tabs on the matching descriptor(s)
						if (matches > mostMatches)
						{
							// better mach than any seen so far, dump all previous descriptors (less common)
							bestMatches.Clear();
							bestMatches.Add(restoreDesc);
							mostMatches = matches;
						}
						else if (matches == mostMatches)
						{
							// another descriptor that satisfies our requirements is found
							bestMatches.Add(restoreDesc);
						}
					}
				}
			}

			return bestMatches;
		}
		
		/// <summary>
		/// Exposes one snapshot locally at path or remotely as a share. Client-accessible or
		/// already exposed snapshots are refused. The path string VSS returns is read, and its
		/// memory is freed with FreeCoTaskMem.
		/// </summary>
		private bool ExposeSnapshotInternal(RestorePoint restorePoint, Guid snapshotId, string path, string pathFromRoot, bool exposeLocally)
		{
			ReportLog(restorePoint, "Exposing shadow copy [{0}] under the path [{1}]", snapshotId, path);
			VSS_SNAPSHOT_PROP prop = new VSS_SNAPSHOT_PROP();
			uint rval = pBackupComponents.GetSnapshotProperties(snapshotId, prop);
			if (rval == VSS_E_OBJECT_NOT_FOUND)
			{
				ReportLog(restorePoint, "There is no snapshot with ID [{0}]", snapshotId);
				return false;
			}

			// A set client-accessible bit refuses the expose.
			bool isClientAccessible = (prop.m_lSnapshotAttributes & (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_CLIENT_ACCESSIBLE) != 0;
			bool isExposed = (prop.m_pwszExposedName != null) && ((prop.m_pwszExposedName.Length != 0) || (prop.m_pwszExposedPath.Length != 0));

			if (isClientAccessible)
			{
				ReportLog(restorePoint, "The snapshot ID identifies a Client Accessible snapshot which cannot be exposed");
				return false;
			}
			if (isExposed)
			{
				ReportLog(restorePoint, "Client-accessible (SFSF) snapshots cannot be exposed.");
				return false;
			}

			// The expose attribute chosen decides between a local and a remote expose.
			int exposeType = exposeLocally ? (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_LOCALLY : (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_REMOTELY;
            IntPtr exposedPath = (IntPtr)0;

			rval = pBackupComponents.ExposeSnapshot(snapshotId, pathFromRoot, exposeType, path, out exposedPath);
			if (rval != VSS_S_OK)
			{
				ReportLog(restorePoint, "VSS Snapshot ExposeSnapshot failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
				return false;
			}
            
            string exposedPathString = Marshal.PtrToStringUni(exposedPath);
            Marshal.FreeCoTaskMem(exposedPath);

            ReportLog(restorePoint, "Shadow copy exposed at [{0}]", exposedPathString);
			return true;
		}

		/// <summary>
		/// pathFromRoot is null for a local expose.
		/// </summary>
		private bool ExposeSnapshotLocally(RestorePoint restorePoint, Guid snapshotID, string path)
		{
			return ExposeSnapshotInternal(restorePoint, snapshotID, path, null, true);
		}

		private bool ExposeSnapshotRemotely(RestorePoint restorePoint, Guid snapshotID, string shareName, string pathFromRoot)
		{
			return ExposeSnapshotInternal(restorePoint, snapshotID, shareName, pathFromRoot, false);
		}

		/// <summary>
		/// Only a snapshot with the exposed-locally or exposed-remotely attribute is unexposed. The
		/// two masked values are added, so any one set bit makes the sum non-zero.
		/// </summary>
		private bool UnExposeSnapshot(RestorePoint restorePoint, Guid snapshotID)
		{
			ReportLog(restorePoint, "UnExposing shadow copy [{0}]", snapshotID);
			uint rval;
			VSS_SNAPSHOT_PROP prop = new VSS_SNAPSHOT_PROP();
			rval = pBackupComponents.GetSnapshotProperties(snapshotID, prop);
			if (rval == VSS_E_OBJECT_NOT_FOUND)
			{
				ReportLog(restorePoint, "There is no snapshot with ID [{0}]", snapshotID);
				return false;
			}

			if (((prop.m_lSnapshotAttributes & (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_LOCALLY) +
				 (prop.m_lSnapshotAttributes & (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_REMOTELY)) == 0)
			{
				ReportLog(restorePoint, "The snapshot ID [{0}] is not exposed", snapshotID);
				return false;
			}

			// The cast throws if the object lacks the Ex2 interface.
			rval = ((IVssBackupComponentsEx2)pBackupComponents).UnexposeSnapshot(snapshotID);
			if (rval != VSS_S_OK)
			{
				ReportLog(restorePoint, "VSS Snapshot UnexposeSnapshot failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
				return false;
			}
			ReportLog(restorePoint, "Shadow copy ID [{0}] is unexposed", snapshotID);
			return true;
		}


		/// <summary>
		/// Reverts each snapshot's original volume. A missing snapshot, a failed ShouldBlockRevert
		/// or an exception returns false. Blocked volumes and failed reverts are only reported and
		/// the loop moves on, so the method can return true with volumes left unreverted.
		/// </summary>
		private bool RevertSnapshot(RestorePoint restorePoint)
		{
			ReportLog(restorePoint, "Reverting shadow copy [{0}] to original volumes", restorePoint.RestorePointID);
			try
			{
				foreach (Snapshot snapshot in restorePoint.Snapshots)
				{
					Guid snapshotID = snapshot.SnapshotID;
					uint rval;
					VSS_SNAPSHOT_PROP prop = new VSS_SNAPSHOT_PROP();
					rval = pBackupComponents.GetSnapshotProperties(snapshotID, prop);
					if (rval == VSS_E_OBJECT_NOT_FOUND)
					{
						ReportLog(restorePoint, "There is no snapshot with ID [{0}]", snapshotID);
						return false;
					}

					Guid snapshotsetID = prop.m_SnapshotId;
					string origVolumeName = prop.m_pwszOriginalVolumeName;
					Guid providerId = prop.m_ProviderId;
					int attributes = prop.m_lSnapshotAttributes;

					ReportLog(restorePoint, "- Reverting to shadow copy [{0}] on [{1}] from provider [{2}], attributes [0x{3:X}]", snapshotsetID, origVolumeName, providerId, attributes);

					bool block = false;
					rval = ShouldBlockRevert(origVolumeName, ref block);
					if (rval != VSS_S_OK)
					{
						ReportLog(restorePoint, "VSS Snapshot ShouldBlockRevert failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
						return false;
					}
					if (block)
					{
						ReportLog(restorePoint, "Revert is disabled on the volume [{0}] because of writers", origVolumeName);
						continue;
					}

					// true asks VSS to force a dismount of the volume if needed.
					rval = pBackupComponents.RevertToSnapshot(snapshotID, true);
					if (rval != VSS_S_OK)
					{
						// The four known errors skip to the next snapshot. Any other error is
						// reported, and the loop also moves on.
						switch (rval)
						{
							case VSS_E_OBJECT_NOT_FOUND:
								ReportLog(restorePoint, "Shadow Copy with id [{0}] was not found", snapshotID);
								continue;
							case VSS_E_VOLUME_IN_USE:
								ReportLog(restorePoint, "The volume [{0}] cannot be reverted since it is in use", origVolumeName);
								continue;
							case VSS_E_REVERT_IN_PROGRESS:
								ReportLog(restorePoint, "A revert is currently in progress on the volume [{0}]", origVolumeName);
								continue;
							case VSS_E_VOLUME_NOT_SUPPORTED:
								ReportLog(restorePoint, "Revert is not supported on the volume [{0}]", origVolumeName);
								continue;
						}
						ReportLog(restorePoint, "RevertToSnapshot on Shadow Copy [{0}] failed, {1}.", snapshotID, VssVdsErrorCode.GetErrorString(rval));
					}
					else
					{
						IVssAsync pAsync = null;
						rval = pBackupComponents.QueryRevertStatus(origVolumeName, out pAsync);
						// NOT_FOUND from QueryRevertStatus is taken to mean there is nothing left
						// to wait for.
						if (rval != VSS_E_OBJECT_NOT_FOUND)
						{
							if (rval != VSS_S_OK)
							{
								ReportLog(restorePoint, "QueryRevertStatus, Revert may still be in progress, but cannot be tracked, error [0x{0:X}]", rval);
								continue;
							}

							if (!WaitAndCheckForAsyncCall(pAsync))
							{
								ReportLog(restorePoint, "IVssAsync, Revert may still be in progress, but cannot be tracked, error [0x{0:X}]", rval);
								continue;
							}
						}
						ReportLog(restorePoint, "The shadow copy [{0}] has been successfully reverted", snapshotID);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				ReportLog(restorePoint, "VSS Snapshot failed Reverting shadow copy: Exception [{0}].", ex);
				return false;
			}
		}

		/// <summary>
		/// Breaks the snapshot set. With makeReadWrite, the snapshot volumes are resolved to unique
		/// volume names and their snapshot flags are cleared through DiskUtil. Volumes that could
		/// not be cleared are reported, but the result is still true.
		/// </summary>
		private bool BreakSnapshot(RestorePoint restorePoint, List<string> volumes, bool makeReadWrite)
		{
			ReportLog(restorePoint, "Breaking shadow copy [{0}] volumes to process [{1}] (make read/write: [{2}])", restorePoint.RestorePointID, volumes.Count, makeReadWrite);

			uint rval = pBackupComponents.BreakSnapshotSet(restorePoint.RestorePointID);
			if (rval != VSS_S_OK)
			{
				ReportLog(restorePoint, "VSS Snapshot BreakSnapshotSet failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
				return false;
			}

			if (!makeReadWrite)
			{
				ReportLog(restorePoint, "Snapshot set broken without read-write treatment");
				return true;
			}

			// when breaking, need to flag read/write on the LUNS
			try
			{
				List<string> uniqueVolumes = new List<string>();
				foreach (string vol in volumes)
				{
					// Each snapshot device name is turned into its unique volume name. A failed
					// lookup adds an empty string.
					string volName = GetUniqueVolumeNameForMountPoint(vol);
					ReportLog(restorePoint, "Adding volume [{0}] for read-write treatment", volName);
					uniqueVolumes.Add(volName);
				}
				List<string> volumeNamesClearedOfSSFlags = ClearVolumeSnapshotFlags(restorePoint, uniqueVolumes);

				if (uniqueVolumes.Count != volumeNamesClearedOfSSFlags.Count)
				{
					ReportLog(restorePoint, "BreakSnapshotSet: some volumes were not successfully converted to read-write");
					foreach (string inputVolume in uniqueVolumes)
					{
						bool found = false;
						foreach (string returnedVolume in volumeNamesClearedOfSSFlags)
						{
							if (returnedVolume == inputVolume)
							{
								found = true;
								break;
							}
						}

						if (!found)
						{
							ReportLog(restorePoint, "\tVolume [{0}] not found on the system. Clearing the read-only flag failed on it", inputVolume);
						}
					}
				}
				else
				{
					ReportLog(restorePoint, "VSS Snapshot BreakSnapshotSet marked all volumes as read/write");
				}
				
				return true;
			}
			catch (Exception ex)
			{
				ReportLog(restorePoint, "VSS Snapshot BreakSnapshotSet failed to mark volumes read/write [{0}].", ex.ToString());
				return false;

			}

		}
		
		/// <summary>
		/// Runs BreakSnapshotSetEx with the given hardware options and waits for it. Each known
		/// flag set in options is named in the report. When LUNs are masked, the restore point and
		/// its snapshots lose their imported and exposed state. Other cluster nodes are notified on
		/// every successful call.
		/// </summary>
		private bool BreakSnapshotEx(RestorePoint restorePoint, VSS_HARDWARE_OPTIONS options)
		{
			bool isMasking = false;
			List<string> optionsPassed = new List<string>();
			// Every defined flag is tested, so one call can name several options.
			foreach (VSS_HARDWARE_OPTIONS option in Enum.GetValues(typeof(VSS_HARDWARE_OPTIONS)))
			{
				if((options & option) == option)
				{
					switch (option)
					{
						case VSS_HARDWARE_OPTIONS.VSS_BREAKEX_FLAG_MASK_LUNS:
							isMasking = true;
							optionsPassed.Add("mask luns");
							break;
						case VSS_HARDWARE_OPTIONS.VSS_BREAKEX_FLAG_MAKE_READ_WRITE:
							optionsPassed.Add("make read/write");
							break;
						case VSS_HARDWARE_OPTIONS.VSS_BREAKEX_FLAG_FORCE_IDENTITY_REVERT:
							optionsPassed.Add("force identity revert");
							break;
						case VSS_HARDWARE_OPTIONS.VSS_BREAKEX_FLAG_NO_IDENTITY_REVERT:
							optionsPassed.Add("no identity revert");
							break;
						default:
							Logger.WriteLog(@"Invalid option passed: {0}", option.ToString());
							break;
					}
				}
			}

			string expectedOptions;
			if (optionsPassed.Count > 0)
			{
				expectedOptions = string.Join(", ", optionsPassed.ToArray());
			}
			else
			{
				expectedOptions = "none";
			}
			ReportLog(restorePoint, @"Breaking shadow copy [{0}] volumes (Options: [{1}])", restorePoint.RestorePointID, expectedOptions);

			IVssAsync pAsync = null;
			// special case here, IVssBackupComponentsEx2 is before BreakSnapshotSetEx in the inheritance tree, and not all IVssBackupComponentsEx4 inherit from Ex2.
			IVssBackupComponentsEx2 pbcx = this.pBackupComponents as IVssBackupComponentsEx2;

			if (pbcx == null)
			{
				ReportLog(restorePoint, "System does not support BreakSnapshotEx");
				return false;
			}

			uint rval = pbcx.BreakSnapshotSetEx(restorePoint.RestorePointID, (int)options, out pAsync);
			if (rval != VSS_S_OK)
			{
				ReportLog(restorePoint, "VSS Snapshot BreakSnapshotSetEx (unimport) failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
				return false;
			}

			if (!WaitAndCheckForAsyncCall(pAsync))
			{
				ReportLog(restorePoint, "VSS BreakSnapshotEx (unimport) failed to wait");
				return false;
			}

			ReportLog(restorePoint, @"VSS Snapshot is unimported with following options: {0}", expectedOptions);
			if (isMasking)
			{
				restorePoint.Imported = false;
				restorePoint.Exposed = false;
				foreach (Snapshot snapshot in restorePoint.Snapshots)
				{
					snapshot.ExposedMountPoint = string.Empty;
					snapshot.Save();
				}
				restorePoint.Save();
			}
 			ClusterSync.NotifyNodesRestorePoint(restorePoint.LastModified);

			return true;
		}

        /// <summary>
        /// DiskUtil calls back into ReportLog and GetUniqueVolumeNameForMountPoint and returns the
        /// volumes it cleared. A shorter list means some volumes failed.
        /// </summary>
        private List<string> ClearVolumeSnapshotFlags(RestorePoint restorePoint, List<string> uniqueVolumes)
        {
            DiskUtil du = new DiskUtil();
            du.SetCallBacks(new ReportLogDelegate(ReportLog), new Func<string, string>(GetUniqueVolumeNameForMountPoint));
            return du.ClearVolumeSnapshotFlags(restorePoint, uniqueVolumes);
		}

		/// <summary>
		/// Waits for a VSS async operation, where -1 means no time limit, then reads its status.
		/// Only S_OK or VSS_S_ASYNC_FINISHED count as success, so a cancelled operation, a failed
		/// wait or a failed query returns false.
		/// </summary>
		private bool WaitAndCheckForAsyncCall(IVssAsync pAsync)
		{
			uint hrStatus = 0;
			if (pAsync.Wait(-1) == VSS_S_OK)
			{
				int rsvd = 0;
				if (pAsync.QueryStatus(out hrStatus, ref rsvd) == VSS_S_OK)
				{
					Logger.WriteLog("WaitAndCheckForAsyncCall completed, {0}", VssVdsErrorCode.GetErrorString(hrStatus));
					if (hrStatus == VSS_S_OK || hrStatus == VSS_S_ASYNC_FINISHED)
						return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Writes the message to the log and to the report of whichever of restorePoint and
		/// backupSet is not null.
		/// </summary>
		private static void ReportLog(BackupSet backupSet, RestorePoint restorePoint, string reportString, params object[] args)
		{
			Logger.WriteLog(reportString, args);
			if (restorePoint != null)
			{
				restorePoint.AddToReportLog("VSS Requestor", reportString, args);
			}                
			if (backupSet != null)
				backupSet.AddToReportLog("VSS Requestor", reportString, args);
		}

		/// <summary>
		/// Variant for the backup set only, used where no restore point exists yet.
		/// </summary>
		private static void ReportLog(BackupSet backupSet, string reportString, params object[] args)
		{
			Logger.WriteLog(reportString, args);
			if (backupSet != null)
				backupSet.AddToReportLog("VSS Requestor", reportString, args);
		}

		/// <summary>
		/// Variant for the restore point only. A null restore point is only logged.
		/// </summary>
		private static void ReportLog(RestorePoint restorePoint, string reportString, params object[] args)
		{
			Logger.WriteLog(reportString, args);
			if (restorePoint != null)
			{
				restorePoint.AddToReportLog("VSS Requestor", reportString, args);
			}
		}

		/// <summary>
		/// Collects the snapshot device object of each snapshot VSS still knows. Snapshots that VSS
		/// reports as not found are left out.
		/// </summary>
		private List<string> GetSnapshotDevices(RestorePoint restorePoint)
		{
			List<string> snapshotDevices = new List<string>();

			foreach (Snapshot snapshot in restorePoint.Snapshots)
			{
				VSS_SNAPSHOT_PROP prop = new VSS_SNAPSHOT_PROP();
				uint prop_rval = pBackupComponents.GetSnapshotProperties(snapshot.SnapshotID, prop);
				if (prop_rval != VSS_E_OBJECT_NOT_FOUND)
				{
					snapshotDevices.Add(prop.m_pwszSnapshotDeviceObject);
				}
			}
			return snapshotDevices;
		}

		/// <summary>
		/// Returns the unique volume GUID name for a mount point, or an empty string for empty
		/// input or any failed lookup. The first call maps the mount point to a volume GUID name,
		/// and calling again with that name gives the unique name.
		/// </summary>
		private string GetUniqueVolumeNameForMountPoint(string mountPoint)
		{
			string ret = "";

			if (mountPoint == null || mountPoint.Length == 0)
			{
				Logger.WriteLog("GetUniqueVolumeNameForMountPoint requested invalid volume");
				return ret;
			}

			// the mountpoint must end with a backslash or the guid func will fail
			string temp = mountPoint;
			if (!temp.EndsWith("\\"))
			{
				temp = temp + @"\";
			}

			StringBuilder mountPointsGuidBuffer = new StringBuilder((int)VOLUME_PATH_BUFFER_LENGTH);
			if (GetVolumeNameForVolumeMountPoint(temp, mountPointsGuidBuffer, VOLUME_PATH_BUFFER_LENGTH))
			{
				StringBuilder uniqueVolumeGuidBuffer = new StringBuilder((int)VOLUME_PATH_BUFFER_LENGTH);
				string str = mountPointsGuidBuffer.ToString();
				if (GetVolumeNameForVolumeMountPoint(str, uniqueVolumeGuidBuffer, VOLUME_PATH_BUFFER_LENGTH))
				{
					ret = uniqueVolumeGuidBuffer.ToString();
				}
			}
			return ret;
		}

		/// <summary>
		/// Builds a status text from snapshot attribute bits. Example: imported and exposed
		/// remotely gives Imported and Exposed, while exposed alone gives Available and Exposed.
		/// </summary>
		public static string GetBackupSetStatus(int backupContext)
		{
			string backupStatusString = "Available";
		
			if ((backupContext & (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_IMPORTED) == (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_IMPORTED)
			{
				backupStatusString = @"Imported";
			}

			if ((backupContext & (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_LOCALLY) == (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_LOCALLY ||
				(backupContext & (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_REMOTELY) == (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_REMOTELY)
			{
				backupStatusString += @" and Exposed";
			}

			return backupStatusString;
		}
        /// <summary>
        /// Copies the data store to the configured replication path when one is set. All errors are
        /// swallowed.
        /// </summary>
        public static void ReplicateToCopyPath()
        {
            try
            {
                String path = ReplayManagerCommon.Common.XmlConfig.GetReplicationPath();
                if (string.IsNullOrEmpty(path))
                    return;
                ReplayManager.Data.DataAccessProviderFactory.GetDataProvider().ReplicateToCopyPath(path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs ReplicateToCopyPath on a BackgroundWorker thread and returns at once. The caller
        /// gets no completion signal, and failures are never reported.
        /// </summary>
        public static void ReplicateToCopyPathAsync()
        {
            try
            {
                System.ComponentModel.BackgroundWorker bgWorker = new System.ComponentModel.BackgroundWorker() { WorkerReportsProgress = false, WorkerSupportsCancellation = false };
                bgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(delegate(object s, System.ComponentModel.DoWorkEventArgs e)
                {
                    ReplicateToCopyPath();
                });
                bgWorker.RunWorkerAsync();
            }
            catch
            {
            }
        }

		/// <summary>
		/// Accepts a null reporter, so callers can pass an absent one.
		/// </summary>
		private static void SetProgressMessage(IProgressReporter progress, string message)
		{
			if(progress == null)
			{
				return;
			}
			progress.ProgressText = message;
		}

		/// <summary>
		/// Accepts a null reporter and overwrites any earlier failure reason.
		/// </summary>
		private static void SetProgressFailureMessage(IProgressReporter progress, string failureReason)
		{
			if(progress == null)
			{
				return;
			}
			progress.FailureReason = failureReason;
		}
		
		#region methods involved in gathering volume/excluding writers and components

		/// <summary>
		/// Decides which volumes go into the snapshot set and adds the included components to the
		/// VSS backup. Volume-based sets map each component's LogicalPath to the volume with the
		/// longest matching mount point. Other sets un-exclude the selectable top-level components
		/// of matching writers and let the writer find their volumes. pBackupComponents must be
		/// initialized for backup and WritersMetadata gathered first.
		/// </summary>
		private bool GatherVolumeInfo(BackupSet backupSet)
		{
			uint rval = 0;
			bool gatherVolInfo = false;
			Logger.WriteLog("There are {0} writers", WritersMetadata.Count);
			// The extension supplies the component list and may prepare the writers before
			// matching.
			IList<ComponentInfo> components = extension.GetComponentList(backupSet);
            extension.PrepGatherVolumeInfo(backupSet, WritersMetadata.AsReadOnly());
			if (backupSet.VolumeBasedBackup)
			{
				VolumeUtilEx volumeInfo = VolumeUtilEx.GetVolumeInfoNoRefresh();

				Logger.WriteLog("Gather Volume Info requested for volumes list :");

				foreach (ReplayManager.Data.Model.ComponentInfo backupComponent in components)
				{
					string affectedVolume = string.Empty;
					string logicalPath = backupComponent.LogicalPath;
					string mountPoint = "";

					// locate the longest mount point that holds the component path
					foreach (VolumeInfoClass info in volumeInfo.VolumeInformation)
					{
						foreach (string mount in info.VolumeMountPoints)
						{
							if (logicalPath.ToUpper().Contains(mount.ToUpper())
								|| string.Compare(logicalPath, mount.TrimEnd('\\'), true) == 0)
							{
								// Example: C:\Data\SQL matches both C:\ and C:\Data\, and the
								// longer C:\Data\ is chosen.
								if (mount.Length > mountPoint.Length)
								{
									mountPoint = mount;
								}
							}
						}
					}

					if (!string.IsNullOrEmpty(mountPoint))
					{
						affectedVolume = volumeInfo.GetVolumeByMount(mountPoint).VolumeDeviceID;
						Logger.WriteLog("Setting affected volume to {0}", affectedVolume);
					}

					Logger.WriteLog("\tvolume mount point [{0}]", backupComponent.LogicalPath);
					Logger.WriteLog("\t\tvolume name is [{0}]", affectedVolume);

					// Duplicates are skipped, and a name is added only while the list count is at
					// most MAX_VOL_NUMBER.
					if (this.volumesNamesList.Count <= MAX_VOL_NUMBER && !this.volumesNamesList.Contains(affectedVolume))
					{
						this.volumesNamesList.Add(affectedVolume);
					}

				}

				gatherVolInfo = true;

				// update the list of volumes in each metadata with the list we gathered
				foreach (ReplayManagerCommon.VSS.VssWriter writerItem in this.WritersMetadata)
				{
					writerItem.ProcessVolumeInfo(this.volumesNamesList);
				}
			}
			else
			{
				foreach (ReplayManagerCommon.VSS.VssWriter writerItem in WritersMetadata)
				{
					if (extension.IsMatchingWriter(writerItem))
					{
						Logger.WriteLog("Gather Volume Info requested for writer [{0}]", writerItem.Name);
						List<ReplayManagerCommon.VSS.VssComponent> matches = new List<ReplayManagerCommon.VSS.VssComponent>();
						foreach (ReplayManager.Data.Model.ComponentInfo component in components)
						{
							foreach (ReplayManagerCommon.VSS.VssComponent componentItem in writerItem.Components)
							{
								// Only components that are both selectable and top-level can
								// match.
								if ((componentItem.IsSelectable && componentItem.IsTopLevel) && extension.IsMatchingComponent(writerItem, component, componentItem)) 
								{

									// A match un-excludes the writer as well as the component.
									writerItem.IsExcluded = false;
									componentItem.IsExcluded = false;
									matches.Add(componentItem);
								}
							}
						}
						if( matches.Count > 0)
						{
							// The writer counts only when it matched every component of the backup
							// set. Example: a set with three components where this writer matches
							// two is logged and not counted.
							if( matches.Count == components.Count)
							{
								writerItem.FindVolumes(matches, volumesNamesList);
								gatherVolInfo = true;
							}
							else
							{
								Logger.WriteLog("Component count does not match (Wanted: {0}, Found: {1})", components.Count, matches.Count);
								Logger.WriteLogDebug("Wanted: {0}", string.Join(", ", (from item in components select string.Format("[{0}\\{1}]", item.ServerInstance, item.Name)).ToArray()));
								Logger.WriteLogDebug("Found: {0}", string.Join(", ", (from item in matches select string.Format("[{0}\\{1}]", item.LogicalPath, item.Name)).ToArray()));
							}
						}
					}
				}
			}

			// Fails when the volume-based branch did not run and no writer matched every
			// component.
			if (!gatherVolInfo)
			{
                Logger.WriteLog("The components specified for this backupset were not found...");
				return false;
			}
			else
			{
				Logger.WriteLog("============= Backup Set Writers/Components ===================");
				foreach (ReplayManagerCommon.VSS.VssWriter writerItem in WritersMetadata)
				{
					Logger.WriteLog("Writer [{0}({1})] is {2} in/from backup set", writerItem.Name, writerItem.InstanceName, writerItem.IsExcluded ? "excluded" : "included");
					if (!writerItem.IsExcluded)
					{
						foreach (ReplayManagerCommon.VSS.VssComponent componentItem in writerItem.Components)
						{
							if (!componentItem.IsExcluded)
							{
								Logger.WriteLog("\t[Component [{0}][{1}] path {2} was added to the backup]", componentItem.Name, componentItem.Caption, componentItem.LogicalPath);
								// Each included component of each included writer is added, and
								// one failed AddComponent fails the whole gathering.
								rval = pBackupComponents.AddComponent(writerItem.InstanceId, writerItem.ID, componentItem.ComponentType, componentItem.LogicalPath, componentItem.Name);
								if (rval != VSS_S_OK)
								{
									Logger.WriteLog("VSS Backup GatherVolumeInfo AddComponent failed, {0}.", VssVdsErrorCode.GetErrorString(rval));
									return false;
								}
							}
						}
					}
				}
			}
			return true;
		}
		#endregion methods involved in gathering volume/excluding writers and components
	}
}
