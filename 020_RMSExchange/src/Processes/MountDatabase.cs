/*
 * Mounts an Exchange database by name through ExchangeInfo and stores the outcome in Status.
 */
using System;

using RMSExchange.Util;

namespace RMSExchange.Processes
{
    public class MountDatabase : MountDismountProcess
    {
        public MountDatabase(String exchDbName, int mountTimeout) :
            base(exchDbName, mountTimeout)
        {

        }

        protected override void ProcessRequest()
        {
            // Only the name is passed; no timeout goes to this call.
            Status = ExchangeInfo.DatabaseMount(storeName);
        }

        protected override String ComponentType
        {
            get { return "Database"; }
        }
    }
}
