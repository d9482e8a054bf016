/*
 * Plays the SMTP server for a single connection on a loopback port the system picks. A background
 * thread answers each command so a client can finish, records the RCPT TO addresses and the
 * message lines, and signals Received when the message's closing dot line arrives. Tests read Port
 * after construction and wait on Received before reading Recipients and Data.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace M3Tests
{
    /// <summary>A minimal SMTP server on loopback that keeps the recipients and the data of one mail.</summary>
    class SmtpSink
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back after Start.
        /// </summary>
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Recipients = new List<string>();
        public readonly StringBuilder Data = new StringBuilder();
        public readonly ManualResetEvent Received = new ManualResetEvent(false);

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public SmtpSink()
        {
            _listener.Start();
            // A background thread, so a test that never connects doesn't keep the process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            // Only one client is accepted. Afterwards the listener stops, so a second mail would
            // find nothing listening.
            using (TcpClient client = _listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                writer.WriteLine("220 sink");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.ToUpperInvariant();
                    if (command.StartsWith("RCPT TO:")) Recipients.Add(line.Substring(8).Trim(' ', '<', '>'));
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        while ((line = reader.ReadLine()) != null && line != ".") Data.AppendLine(line);
                        Received.Set();
                    }
                    if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    // Every other command, EHLO and MAIL FROM included, gets a plain 250 so the
                    // client moves on. DATA gets its 250 only after the message is stored.
                    if (command != "DATA") writer.WriteLine("250 ok");
                    else writer.WriteLine("250 queued");
                }
            }
            _listener.Stop();
        }
    }
}
