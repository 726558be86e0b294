// Starts the SMTP stand-in (SmtpServer.cs) on its own: SmtpStandIn.exe [address] [port] [folder]
// (defaults 127.0.0.1, 25, ./mail); each message received is written to the folder as an .eml file.
using System;
using System.Threading;

namespace SmtpStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 25;
            string folder = args.Length > 2 ? args[2] : "mail";
            using (var server = new SmtpServer(address, port, folder))
            {
                server.Start();
                Console.WriteLine("SMTP stand-in on {0}:{1}, messages in {2}", address, port, folder);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
