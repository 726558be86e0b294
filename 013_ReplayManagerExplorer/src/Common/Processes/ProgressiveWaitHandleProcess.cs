using System;
using System.Collections.Generic;
using System.Threading;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Common.Processes
{
    /// <summary>
    /// Used to monitor a set of WaitHandles to notify the progressive status form when the handle is signalled.
    /// 
    /// Does not execute a callback function once the handle is received.  Just updates the percentage in the progress
    /// dialog.
    /// </summary>
    public class ProgressiveWaitHandleProcess : ProgressiveLocalProcessBase
    {
        public delegate string GetResultDelegate();
        private GetResultDelegate getResultCallback;

        /// <summary>
        /// Handles still waiting; each one is removed once it is seen signalled, so no handle is
        /// counted twice.
        /// </summary>
        private List<WaitHandle> ares;

        private string result = String.Empty;

        public ProgressiveWaitHandleProcess(string main_title, string sub_title, string hostName, bool showSteps
            , GetResultDelegate get_result_callback, params WaitHandle[] reset_events)
        {
            // An empty array is rejected as well as null, because there would be nothing to wait
            // for.
            if (reset_events == null || reset_events.Length == 0)
                throw new ArgumentNullException("reset_events");

            // Create a list of the auto reset events passed in.
            ares = new List<WaitHandle>(reset_events);

            // Remove any that are null (not necessary since we can't infintely wait on a null object anyway).
            ares.RemoveAll(delegate(WaitHandle i) { return i == null; });

            // Guards against an array that held only nulls.
            if (ares.Count == 0)
                throw new ArgumentNullException("reset_events", "Must not pass null auto reset event objects.");

            MainTitle = main_title;
            SubTitle = sub_title;
            ServerHostName = hostName;

            // If not showing steps then one of the objects is probably something like a timer set...
            // this means the time to wait is really unknown (or should never happen) so there shouldn't be
            // any percentage shown for this process.
            if (showSteps && reset_events.Length > 1)
                TotalSteps = reset_events.Length;
            else
                TotalSteps = -1;

            getResultCallback = get_result_callback;
            TimeCreated = DateTime.Now;
        }

        protected override void RunProcess()
        {
            State = OperationState.Running;

            int index = -1;

            CurrentStep = 0;
            int ending = ares.Count;
            try
            {
                // Polls rather than blocks, so each step raises a progress event as soon as any
                // handle is signalled.
                while (CurrentStep < ending && ares.Count > 0)
                {
                    //.NET 4.5.1 may have changed something with WaitHandle.WaitAny (is now faster with multiple waiters)
                    //  each call will cause the thread to spin for several seconds if none of the handles are signaled
                    //  Added handling to obtain them in sequence.
                    if (ares.Count == 0)
                        break;
                    // WaitHandle.WaitAny accepts at most 64 handles, so larger sets are checked
                    // one by one with WaitOne(0).
                    if (ares.Count < 60)
                    {
                        // A zero timeout makes this a poll; WaitTimeout is turned into -1 meaning
                        // nothing was signalled this pass.
                        index = WaitHandle.WaitAny(ares.ToArray(), 0);
                        if (index == WaitHandle.WaitTimeout)
                            index = -1;
                    }
                    else
                    {
                        index = -1;
                        // Checks from the end so the index removed below matches the list as it is
                        // at that moment.
                        for (int i = ares.Count - 1; i >= 0; i--)
                        {
                            if (ares[i].WaitOne(0))
                            {
                                index = i;
                                break;
                            }
                        }
                    }

                    if (index >= 0)
                    {
                        if (index <= (ares.Count))
                            ares.RemoveAt(index);
                        CurrentStep = CurrentStep + 1;
                        OnOperationProgress();
                    }

                    // Keeps the poll loop from spinning a CPU core while nothing is signalled.
                    Thread.Sleep(10);
                }
            }
            catch (Exception e)
            {
                // An exception ends the wait early, but the result callback and the completion
                // event still run below.
                Logger.WriteLog("Exception caught: {0}",e);
            }
            
            // If a callback for getting the result is supplied get the result.
            // (This is for when the typical Process that returns an AsyncProcess cannot be returned because the
            // needed information needs to be gotten through multiple calls).
            if (getResultCallback != null)
            {
                try
                {
                    // Callback errors are ignored; the result then stays empty.
                    result = getResultCallback();
                }
                catch
                {
                }
            }

            // And once the last one is found call the completed method.
            State = OperationState.Completed;
            // Always raised, whether the wait finished normally or stopped on an exception.
            OnOperationEnd();
        }

        public override string GetResult()
        {
            return result;
        }

        public override bool WaitForCompletion()
        {
            process.Join();
            return true;
        }
    }
}
