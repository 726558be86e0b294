// Stand-in for the mail (SMTP) server that the service's e-mail settings name: the backup report
// (017 EmailService) and the settings TEST (016 EmailHandler) send to it with
// System.Net.Mail.SmtpClient on port 25, without SSL and without credentials. It answers
// EHLO/HELO, MAIL FROM, RCPT TO, DATA, RSET, NOOP and QUIT, keeps each message it receives in
// memory and, when a folder is given, writes it there as an .eml file. It relays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpStandIn
{
    /// <summary> One message as received: the envelope and the raw text after DATA. </summary>
    public class ReceivedMail
    {
        public string From;
        public List<string> To = new List<string>();
        public string Data;
    }

    public class SmtpServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string folder;
        private readonly List<ReceivedMail> messages = new List<ReceivedMail>();
        private Thread worker;

        public SmtpServer(string address, int port, string folder = null)
        {
            listener = new TcpListener(IPAddress.Parse(address), port);
            this.folder = folder;
        }

        /// <summary> The messages received so far (a copy). </summary>
        public List<ReceivedMail> Messages
        {
            get { lock (messages) return new List<ReceivedMail>(messages); }
        }

        public void Start()
        {
            listener.Start();
            worker = new Thread(Accept) { IsBackground = true };
            worker.Start();
        }

        /// <summary> Waits until at least count messages have arrived or the time is up. </summary>
        public bool WaitFor(int count, TimeSpan timeout)
        {
            DateTime until = DateTime.Now + timeout;
            lock (messages)
            {
                while (messages.Count < count)
                {
                    TimeSpan left = until - DateTime.Now;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(messages, left);
                }
                return true;
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, new UTF8Encoding(false));
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 127.0.0.1 SMTP stand-in ready");
                ReceivedMail mail = null;
                string line;
                try
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        string verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                        switch (verb)
                        {
                            case "EHLO":
                            case "HELO":
                                writer.WriteLine("250 127.0.0.1");
                                break;
                            case "MAIL":
                                mail = new ReceivedMail { From = Address(line) };
                                writer.WriteLine("250 OK");
                                break;
                            case "RCPT":
                                if (mail == null) { writer.WriteLine("503 MAIL first"); break; }
                                mail.To.Add(Address(line));
                                writer.WriteLine("250 OK");
                                break;
                            case "DATA":
                                if (mail == null || mail.To.Count == 0) { writer.WriteLine("503 RCPT first"); break; }
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                var data = new StringBuilder();
                                while ((line = reader.ReadLine()) != null && line != ".")
                                    data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                                mail.Data = data.ToString();
                                Keep(mail);
                                mail = null;
                                writer.WriteLine("250 OK queued");
                                break;
                            case "RSET":
                                mail = null;
                                writer.WriteLine("250 OK");
                                break;
                            case "NOOP":
                                writer.WriteLine("250 OK");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            default:
                                writer.WriteLine("502 Command not implemented");
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        /// <summary> The address between the angle brackets of MAIL FROM:&lt;..&gt; or RCPT TO:&lt;..&gt;. </summary>
        private static string Address(string line)
        {
            int start = line.IndexOf('<'), end = line.IndexOf('>');
            if (start >= 0 && end > start)
                return line.Substring(start + 1, end - start - 1);
            return line.Substring(line.IndexOf(':') + 1).Trim();
        }

        private void Keep(ReceivedMail mail)
        {
            if (folder != null)
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".eml"), mail.Data);
            }
            lock (messages)
            {
                messages.Add(mail);
                Monitor.PulseAll(messages);
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
