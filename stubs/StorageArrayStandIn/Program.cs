// Stand-in for the storage array (its XML-over-HTTPS management endpoint) that 005_StorageCenterAPI talks to.
// Start: mono StorageArrayStandIn.exe [--address 127.0.0.1] [--port 443] [--user Admin] [--password mmm]
//        [--pfx file.pfx --pfx-password pw]   (without --pfx a self-signed certificate is made at start with openssl)
//        [--disks WindowsStorageStandIn.xml]   (the array those disks name, holding their volumes; else an empty array)
using System;
using System.Threading;

namespace StorageArrayStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = "127.0.0.1", user = "Admin", password = "mmm", pfx = null, pfxPassword = null, disks = null;
            int port = 443;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--address": address = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                    case "--pfx": pfx = args[i + 1]; break;
                    case "--pfx-password": pfxPassword = args[i + 1]; break;
                    case "--disks": disks = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }

            var array = disks == null ? new ArrayState(user, password) : ArrayState.OfDisks(user, password, disks);
            var cert = pfx == null ? Certificate.MakeSelfSigned(address) : Certificate.Load(pfx, pfxPassword);
            using (var server = new ArrayServer(array, cert, address, port))
            {
                server.Start();
                Console.WriteLine("Storage array stand-in listening on https://{0}:{1}/ (serial {2})", address, server.Port, array.SerialNumber);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                stop.WaitOne();
            }
            return 0;
        }
    }
}
