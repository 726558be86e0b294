/*
 * Lets a ReaderWriterLockSlim be held with a using block. Each extension method returns a small
 * struct whose constructor enters the lock in one mode and whose Dispose exits that same mode. The
 * lock has to be released on the thread that entered it, and each helper must be disposed exactly
 * once. A separate helper removes a key from a ConcurrentDictionary without the caller declaring
 * an out variable.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ReplayManagerExplorer.Util
{
    /// <summary>
    /// "using" forms of ReaderWriterLockSlim: each helper takes the lock when made and releases it
    /// when disposed.
    /// </summary>
    public static class ReaderWriterLockSlimExtension
    {
        /// <summary>
        /// Blocks until read access is granted. The returned helper owns that hold until it is
        /// disposed.
        /// </summary>
        public static ReadLockHelper ReadLock(this ReaderWriterLockSlim readerWriterLock)
        {
            return new ReadLockHelper(readerWriterLock);
        }

        public static UpgradeableReadLockHelper UpgradableReadLock(this ReaderWriterLockSlim readerWriterLock)
        {
            return new UpgradeableReadLockHelper(readerWriterLock);
        }

        public static WriteLockHelper WriteLock(this ReaderWriterLockSlim readerWriterLock)
        {
            return new WriteLockHelper(readerWriterLock);
        }

        public struct ReadLockHelper : IDisposable
        {
            private readonly ReaderWriterLockSlim readerWriterLock;

            public ReadLockHelper(ReaderWriterLockSlim readerWriterLock)
            {
                // The lock is entered before the field is stored. If entering throws, no helper
                // exists, so nothing tries to exit a lock that was never held.
                readerWriterLock.EnterReadLock();
                this.readerWriterLock = readerWriterLock;
            }

            public void Dispose()
            {
                // Every copy of the struct refers to the same lock, so disposing two copies would
                // exit twice.
                this.readerWriterLock.ExitReadLock();
            }
        }

        public struct UpgradeableReadLockHelper : IDisposable
        {
            private readonly ReaderWriterLockSlim readerWriterLock;

            public UpgradeableReadLockHelper(ReaderWriterLockSlim readerWriterLock)
            {
                // Only one thread can hold the upgradeable mode at a time, though ordinary readers
                // can still enter alongside it.
                readerWriterLock.EnterUpgradeableReadLock();
                this.readerWriterLock = readerWriterLock;
            }

            public void Dispose()
            {
                this.readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        public struct WriteLockHelper : IDisposable
        {
            private readonly ReaderWriterLockSlim readerWriterLock;

            public WriteLockHelper(ReaderWriterLockSlim readerWriterLock)
            {
                readerWriterLock.EnterWriteLock();
                this.readerWriterLock = readerWriterLock;
            }

            public void Dispose()
            {
                this.readerWriterLock.ExitWriteLock();
            }
        }
    }
}

namespace ReplayManagerExplorer
{
    public static class ConcurrentDictionaryExtension
    {
        /// <summary>
        /// Removes the key, ignoring whether it was there.
        /// </summary>
        public static bool Remove<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key)
        {
            // The removed value is discarded. The result is TryRemove's: true only when this call
            // removed the key.
            TValue removed;
            return dictionary.TryRemove(key, out removed);
        }
    }
}
