// Stand-in for the storage array: the HTTPS side of its management endpoint. POST /galnoren/post carries the
// XML commands; GET /SystemExplorer.asp answers 404, so clients use key log-in (no directory log-in here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace StorageArrayStandIn
{
    public sealed class ArrayServer : IDisposable
    {
        readonly ArrayState array;
        readonly X509Certificate2 certificate;
        readonly TcpListener listener;
        Thread acceptThread;
        volatile bool stopping;

        public ArrayServer(ArrayState array, X509Certificate2 certificate, string address, int port)
        {
            this.array = array;
            this.certificate = certificate;
            listener = new TcpListener(IPAddress.Parse(address), port);
        }

        /// <summary>The port listened on (useful when 0 was asked for).</summary>
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "array-standin-accept" };
            acceptThread.Start();
        }

        void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { if (stopping) return; continue; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (var ssl = new SslStream(client.GetStream(), false))
                {
                    ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                    string method, path;
                    byte[] body;
                    if (!ReadRequest(ssl, out method, out path, out body))
                        return;

                    int status = 200;
                    string reply;
                    if (method == "POST" && path == "/galnoren/post")
                        reply = array.Handle(Encoding.UTF8.GetString(body));
                    else
                    {
                        status = 404;
                        reply = "<html><body>Not Found</body></html>";
                    }
                    byte[] payload = Encoding.UTF8.GetBytes(reply);
                    string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}; charset=utf-8\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                        status, status == 200 ? "OK" : "Not Found", status == 200 ? "text/xml" : "text/html", payload.Length);
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    ssl.Write(headBytes, 0, headBytes.Length);
                    ssl.Write(payload, 0, payload.Length);
                    ssl.Flush();
                }
            }
            catch (Exception e)
            {
                if (!stopping)
                    Console.Error.WriteLine("array stand-in: connection failed: " + e.Message);
            }
        }

        static bool ReadRequest(Stream s, out string method, out string path, out byte[] body)
        {
            method = path = null;
            body = new byte[0];
            var header = new List<byte>();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                header.Add((byte)b);
                int n = header.Count;
                if (n >= 4 && header[n - 4] == '\r' && header[n - 3] == '\n' && header[n - 2] == '\r' && header[n - 1] == '\n')
                    break;
            }
            if (b < 0)
                return false;

            string[] lines = Encoding.ASCII.GetString(header.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] first = lines[0].Split(' ');
            if (first.Length < 2)
                return false;
            method = first[0];
            path = first[1];
            int length = 0;
            foreach (string line in lines)
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(15).Trim());
                else if (line.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase) && line.IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    s.Write(cont, 0, cont.Length);
                    s.Flush();
                }
            }
            body = new byte[length];
            int read = 0;
            while (read < length)
            {
                int got = s.Read(body, read, length - read);
                if (got <= 0)
                    return false;
                read += got;
            }
            return true;
        }

        public void Dispose()
        {
            stopping = true;
            try { listener.Stop(); } catch { }
        }
    }
}
