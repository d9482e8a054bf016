using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace M3Tests
{
    /// <summary>Runs the built programs as a user does and gives out free loopback ports.</summary>
    static class Helpers
    {
        public static string BinDir => AppDomain.CurrentDomain.BaseDirectory;

        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "m3t_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Runs a program under mono, returns its standard output.</summary>
        public static string RunMono(string exe, params string[] args)
        {
            return Run("mono", "\"" + Path.Combine(BinDir, exe) + "\" " + string.Join(" ", args));
        }

        /// <summary>Runs a program, returns its standard output.</summary>
        public static string Run(string program, string arguments)
        {
            var psi = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>Sends a request file with M3ServicesCmd.exe and returns the reply file's text.</summary>
        public static string SendRequest(int port, string requestText)
        {
            string dir = NewTempDir();
            string request = Path.Combine(dir, "request.txt");
            string reply = Path.Combine(dir, "reply.txt");
            File.WriteAllText(request, requestText);
            RunMono("M3ServicesCmd.exe", "127.0.0.1:" + port, request, reply, "-T", "5");
            return File.ReadAllText(reply);
        }
    }
}
