using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace SelviNex.M3Services
{
    /// <summary>
    /// Listens on the configured port and hands each connection's stream to a RequestHandlerTcp
    /// on its own thread.
    /// </summary>
    class MonitorTcp
    {
        private ConfigServices _configServices;
        private TcpListener _listener;
        private Thread _thread;

        public MonitorTcp(ConfigServices configServices)
        {
            _configServices = configServices;
        }

        public void Start()
        {
            // IPAddress.Any accepts connections on every local interface.
            _listener = new TcpListener(IPAddress.Any, _configServices.Port);
            _listener.Start();
            // Background, so this thread does not keep the process alive at exit.
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
            AppLog.WriteEntry(AppLog.EType.Summary, string.Format("MonitorTcp listening on port {0}", _configServices.Port), MethodBase.GetCurrentMethod().Name);
        }

        public void Stop()
        {
            // Start must have run first, since _listener is only set there. Handler threads
            // already running keep going.
            _listener.Stop();
            AppLog.WriteEntry(AppLog.EType.Summary, "MonitorTcp stopped", MethodBase.GetCurrentMethod().Name);
        }

        private void Listen()
        {
            while (true)
            {
                // Declared inside the loop so each handler lambda captures its own client rather
                // than one shared variable.
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stop closes the listener, which ends the wait here.
                    return;
                }
                new Thread(() => Handle(client)) { IsBackground = true }.Start();
            }
        }

        private void Handle(TcpClient client)
        {
            try
            {
                using (NetworkStream stream = client.GetStream())
                {
                    new RequestHandlerTcp(stream).Execute();
                }
            }
            catch (Exception ex)
            {
                AppLog.WriteEntry(AppLog.EType.Error, string.Format("MonitorTcp error: {0}", ex.Message), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Runs even when GetStream or Execute throws, so the socket is always released;
                // errors are only logged, never rethrown.
                client.Close();
            }
        }
    }
}
