/*
 * Toggles the Keep flag on a batch of restore points as a locally run progress operation. The
 * constructor copies the list and sizes the progress counter. RunProcess then picks one target
 * value for the whole batch, writes it to each restore point on the server through ModifyObject,
 * and reports progress for each item. It calls OnOperationEnd on every path. GetResult gives
 * nothing back, so the outcome shows only in State, the subtitle and the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Common.Processes
{
    public class KeepProcess : ProgressiveLocalProcessBase
    {
        string _server;
        RMBackupSet _backupSet;
        List<RMRestorePoint> _restorePointList;
        
        public KeepProcess(string server, RMBackupSet backupSet, List<RMRestorePoint> restorePointList)
        {
            _server = server;
            _backupSet = backupSet;
            _restorePointList = new List<RMRestorePoint>();
            TotalSteps = 2;
            // A null list leaves the empty list from above, so the loops never run. A given list
            // is copied, so later edits to the caller's list do not change the batch. The restore
            // point objects themselves are shared, and their Keep value is changed in place.
            if (restorePointList != null){
                _restorePointList = new List<RMRestorePoint>(restorePointList);
                TotalSteps = restorePointList.Count;
            }

            MainTitle = "Updating Keep Flag";
        }

        protected override void RunProcess()
        {
            // Defaults to clearing Keep. An empty list, or one where every point is already kept,
            // ends as false: [kept, kept] becomes [not kept, not kept]. A mixed selection [kept,
            // not kept] sets both to kept.
            bool keep = false;
            try
            {
                this.State = OperationState.Running;
                // toggle keep status - determine target state
                for (int i = 0; i < _restorePointList.Count; i++)
                {
                    if (!_restorePointList[i].Keep)
                    {
                        // one restore point is not kept, so all selected restore points will be set to Keep
                        keep = true;
                        break;
                    }
                }
                int count = _restorePointList.Count;
                for (int i = 0; i < count; i++)
                {
                    UpdateSubtitleAndIncrementCoutner(string.Format("Updating Restore Point {0:d} of {1:d}", i + 1, count));
                    _restorePointList[i].Keep = keep;
                    // A failure is logged and the loop moves on to the next point, so the run
                    // still ends as Completed. The Keep value already set in memory is not rolled
                    // back.
                    if (!_restorePointList[i].ModifyObject(_server, _restorePointList[i].Extension, true))
                    {
                        string error = RMRestorePoint.ErrorMessage;
                        string message = string.Format("There was an error setting the Keep flag for the Restore Point.\n\n{0}", error);
                        UpdateSubtitleAndIncrementCoutner(message);
                        Logger.WriteLog(message);
                    }
                }
                UpdateSubtitle("Completed");
                this.State = OperationState.Completed;


                
                return;
            }
            catch (Exception ex)
            {
                this.State = OperationState.Failed;
                Logger.WriteLog("Exception caught: {0}", ex.ToString());
            }
            finally
            {
                // Runs after the normal return and after a caught exception alike, so
                // OnOperationEnd is reached in every case.
                this.OnOperationEnd();
            }
        }

        public override string GetResult()
        {
           return string.Empty;
        }

        public override bool WaitForCompletion()
        {
            // Blocks on the base's process and returns true whatever State the run ended in.
            process.Join();
            return true;
        }
    }
}
