/*
 * Dismounts an Exchange database by name and stores the ExchangeInfo result in Status.
 */
using System;

using RMSExchange.Util;

namespace RMSExchange.Processes
{
    public class DismountDatabase : MountDismountProcess
    {
        public DismountDatabase(String exchDbName, int mountTimeout) :
            base(exchDbName, mountTimeout)
        {
            
        }

        protected override void ProcessRequest()
        {
            // Unlike the storage group requests, no timeout is passed to this call.
            Status = ExchangeInfo.DatabaseDismount(storeName);
        }

        protected override String ComponentType
        {
            get { return "Database"; }
        }
    }
}
