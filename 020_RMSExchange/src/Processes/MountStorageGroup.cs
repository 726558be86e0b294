/*
 * Mounts an Exchange storage group, passing ExchangeInfo the store name and timeout held by the
 * base class and saving the result in Status.
 */
using System;

using RMSExchange.Util;

namespace RMSExchange.Processes
{
    public class MountStorageGroup : MountDismountProcess
    {
        public MountStorageGroup(String exchStoreName, int mountTimeout)
            :
            base(exchStoreName, mountTimeout)
        {
        }

        protected override void ProcessRequest()
        {
            Status = ExchangeInfo.StorageGroupMount(storeName, timeout);
        }

        protected override String ComponentType
        {
            // Matches the DismountStorageGroup label.
            get { return "Storage Group"; }
        }
    }
}
