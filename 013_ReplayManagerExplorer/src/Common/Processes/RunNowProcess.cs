/*
 * Takes a backup (replay) of a backup set immediately, or follows one that was already started
 * elsewhere, as a progressive asynchronous operation. When given a backup set, BeginProcess
 * submits it and keeps the returned AsyncProcess; when given a started process, it returns at
 * once. FinishProcess records the success flag in finalResult and sends a change notification.
 * ProcessAsyncResult turns the returned XML into a user-facing message and reports Success only if
 * the restore point is Successful and finalResult is already true.
 */
using System;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using System.Xml;
using System.Reflection;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Common.Processes
{
    public class RunNowProcess : BaseProgressiveAsyncProcess
    {
        RMBackupSet backupSet = null;
        /// <summary>
        /// Stays false until FinishProcess sets it, so a result read earlier can never come out as
        /// Success.
        /// </summary>
        bool finalResult = false;
        public RunNowProcess(string server, RMBackupSet backup_set)
            : base(server)
        {
            backupSet = backup_set;
            MainTitle = String.Format("Taking Replay of backup set [{0}]", backupSet.BackupSubject);
        }

        /// <summary>
        /// Used for a backup that is already running. backupSet stays null, so FinishProcess
        /// notifies on the process's own extension instead.
        /// </summary>
        public RunNowProcess(string server, AsyncProcess startedProcess, string backupSetSubject)
            : base(server)
        {
            Process = startedProcess;
            backupSet = null;
            MainTitle = String.Format("Taking Replay of backup set [{0}]", backupSetSubject);
        }

        #region Overrides
        public override bool BeginProcess()
        {
            // If there is already a process here... then we're probably in EMS monitoring mode.
            // Just return true
            if (Process != null)
                return true;

            if (backupSet == null)
            {
                // Stored so that ProcessAsyncResult can report this message when there is no async
                // result.
                processError = "Backup set was null.  Unable to start backup process.";
                return false;
            }
            AsyncProcess process = backupSet.SubmitBegin(ServerHostName);
            if (process == null)
            {
                String msg = ReplayManagerObject.ErrorMessage;
                Logger.WriteLog(String.Format("BackupSet SubmitBegin did not return an async process.  RMBackupSet.ErrorMessage: {0}", msg));
                processError = msg;
                // On a failed submit the state is marked Failed and the end notification is raised
                // here, before returning false.
                lastState = OperationState.Failed;
                OnOperationEnd(false);
                return false;
            }

            Process = process;

            return true;
        }
        public override void FinishProcess(bool success)
        {
            finalResult = success;
            //If using and EMS object, it should have its own extension object
            if (backupSet == null)
                NotifyChange(Process.Extension, Process.Extension);
            else
                NotifyChange(backupSet.Extension, backupSet.Extension);
        }

        protected override string ProcessAsyncResult(string asyncResult)
        {
            // An empty result is explained by the first available of: the stored processError,
            // then the process's failure reason with the current state, then a generic message.
            if (String.IsNullOrEmpty(asyncResult))
            {
                if(!String.IsNullOrEmpty(processError))
                    return processError;

                if (Process != null)
                {
                    if (!String.IsNullOrEmpty(Process.FailureReason))
                        return String.Format("Status: {0} ({1})", State.ToString(), Process.FailureReason);
                }
                return "Object returned was not a restore point.  Please view the server logs for more details.";
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                // Malformed XML throws here and is caught below, which yields the generic message.
                doc.LoadXml(asyncResult);

                // Get the restore point via reflection instead of casting.
                Type type = typeof(RMRestorePoint);
                // Looks up the non-public RMRestorePoint constructor taking an XmlNodeList and
                // builds the object from the child nodes of the document's first node. If no such
                // constructor exists, info is null and Invoke throws into the catch.
                ConstructorInfo info = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new Type[] { typeof(XmlNodeList) },
                    null);
                RMRestorePoint rp = (RMRestorePoint)info.Invoke(new object[]{doc.FirstChild.ChildNodes});
                if (rp != null)
                {
                    // Check the validation of the restore point.  A restore point is only valid if it's equal to 
                    // Completed.
                    if (rp.BackupState == BackupState.Successful && finalResult)
                        return "Success";

                    // Any other outcome counts as a failure, including a Successful restore point
                    // when finalResult is false.
                    if (String.IsNullOrEmpty(Process.FailureReason))
                        return "Backup failed.  Please see the report and/or server logs for more information.";
                    else
                        return String.Format("Backup Failed.  {0}", Process.FailureReason);
                }
                else
                    return "Object returned was not a restore point.  Please view the server logs for more details.";
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception caught during reflection: {0}", e);
                return "Object returned was not a restore point.  Please view the server logs for more details.";
            }
        }
        #endregion
    }
}
