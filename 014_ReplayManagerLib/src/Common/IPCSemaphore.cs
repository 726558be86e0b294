using System;
using System.Collections.Generic;
using System.Threading;
using Galnoren.Common.Logging;

namespace ReplayManagerLib.Common
{
    /// <summary>
    /// A lock shared between processes: a named semaphore with one slot. TakeSemaphore waits for the slot and
    /// hands back a handle (IntPtr.Zero when the wait timed out); GiveSemaphore frees the slot and the handle.
    /// </summary>
    public static class IPCSemaphore
    {
        static readonly Dictionary<IntPtr, Semaphore> taken = new Dictionary<IntPtr, Semaphore>();

        public static IntPtr TakeSemaphore(string name, TimeSpan timeout)
        {
            Semaphore semaphore = new Semaphore(1, 1, name);
            if (!semaphore.WaitOne(timeout))
            {
                Logger.WriteLog("IPCSemaphore [{0}] not free after {1}", name, timeout);
                semaphore.Close();
                return IntPtr.Zero;
            }
            IntPtr handle = semaphore.SafeWaitHandle.DangerousGetHandle();
            lock (taken)
            {
                taken[handle] = semaphore;
            }
            return handle;
        }

        public static void GiveSemaphore(IntPtr handle, int releaseCount)
        {
            Semaphore semaphore;
            lock (taken)
            {
                if (!taken.TryGetValue(handle, out semaphore))
                    return;
                taken.Remove(handle);
            }
            semaphore.Release(releaseCount);
            semaphore.Close();
        }
    }
}
