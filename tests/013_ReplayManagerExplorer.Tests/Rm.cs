using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.ActionGroups;
using Xunit;

namespace ReplayManagerExplorer.Tests
{
    /// <summary> The set (and restore points) the user has picked in a list. </summary>
    internal sealed class Selection : ISelectedObject
    {
        public RMBackupSet SelectedBackupSet { get; set; }
        public List<RMRestorePoint> SelectedRestorePointList { get; set; }
        public IRMGlobalDataSource RMDataSource { get { return RMGlobalDataSource.GetInstance(); } }
    }

    /// <summary> The connected service's Volumes data as the explorer's data source holds it. </summary>
    internal static class Rm
    {
        public const string Volumes = "Volumes";

        public static RMGlobalDataSource Data { get { return RMGlobalDataSource.GetInstance(); } }

        public static void Refresh(Action<EventWaitHandle> force)
        {
            using (var done = new ManualResetEvent(false))
            {
                force(done);
                Ui.PumpUntil(() => done.WaitOne(0), 30000);
            }
        }

        public static IList<RMBackupSet> Sets()
        {
            Refresh(done => Data.ForceUpdateBackupSets(Volumes, done));
            return Data.GetBackupSets(Volumes) ?? new List<RMBackupSet>();
        }

        public static RMBackupSet Set(RMBackupSet set)
        {
            return Sets().Single(s => s.BackupSetID == set.BackupSetID);
        }

        /// <summary> The set's jobs in Queued Items (running and finished). </summary>
        public static IList<AsyncProcess> Jobs(RMBackupSet set)
        {
            Refresh(done => Data.ForceUpdateAsyncAll(done));
            return (Data.GetAllAsyncBackupJobs(false) ?? new List<AsyncProcess>()).Where(j => j.BackupSetId == set.BackupSetID).ToList();
        }

        public static List<RMRestorePoint> RestorePoints(RMBackupSet set)
        {
            Refresh(done => Data.ForceUpdateRestorePoints(Volumes, done));
            return (Data.GetRestorePoints(Volumes) ?? new List<RMRestorePoint>()).Where(rp => rp.BackupSetID == set.BackupSetID).ToList();
        }

        /// <summary> The E: volume among the Volumes extension's components. </summary>
        public static RMComponentInfo Volume()
        {
            Refresh(done => Data.ForceUpdateComponentInfo(Volumes, done));
            return Data.GetComponentInfo(Volumes).First(c => c.Name.StartsWith("E:"));
        }

        /// <summary>
        /// Create Backup Set (E: of the Volumes extension) after removing a set of that name left by
        /// an earlier run; with runNow the first job is followed to its end.
        /// </summary>
        public static RMBackupSet CreateSet(string subject, bool runNow)
        {
            string host = Data.ServerHostName;
            foreach (RMBackupSet left in Sets().Where(s => s.BackupSubject.StartsWith(subject)))
                left.Delete(host);
            RMComponentInfo volume = Volume();
            var info = new BackupSetInfo
            {
                Extension = Volumes,
                Subject = subject,
                ComponentNames = new List<BackupCompListObject> { new BackupCompListObject(volume.Name) },
            };
            var create = new CreateBackupSetProcess(host, info, runNow ? BackupRunType.RunImmediately : BackupRunType.Scripted);
            Assert.True(create.BeginProcess());
            create.WaitForCompletion();
            Assert.Equal("", create.GetResult());
            if (runNow)
            {
                // The explorer follows the started job until it ends.
                var firstRun = new RunNowProcess(host, create.RunNowProcess, info.Subject);
                Assert.True(firstRun.BeginProcess());
                firstRun.FinishProcess(firstRun.WaitForCompletion());
                Assert.True(Ui.PumpUntil(() => firstRun.State != OperationState.Running, 60000));
            }
            return Sets().Single(s => s.BackupSubject == subject);
        }
    }
}
