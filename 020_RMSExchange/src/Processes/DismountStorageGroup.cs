/*
 * Dismounts an Exchange storage group, handing ExchangeInfo both the inherited store name and
 * timeout and keeping the result in Status.
 */
using System;

using RMSExchange.Util;

namespace RMSExchange.Processes
{
    public class DismountStorageGroup : MountDismountProcess
    {
        public DismountStorageGroup(String exchStoreName, int mountTimeout)
            :
            base(exchStoreName, mountTimeout)
        {
        }

        protected override void ProcessRequest()
        {
            Status = ExchangeInfo.StorageGroupDismount(storeName, timeout);
        }

        protected override String ComponentType
        {
            // Same text that MountStorageGroup returns.
            get { return "Storage Group"; }
        }
    }
}
