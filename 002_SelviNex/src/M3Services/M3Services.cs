/*
 * Windows service host. On start it finds the config file next to the executable, loads it, and
 * copies the log settings into AppLog's statics. If the configured port is positive it then starts
 * a MonitorTcp listener. On stop it stops that listener and writes a closing entry and a blank
 * line. Failures in either step are logged and rethrown to ServiceBase.
 */
using System;
using System.ServiceProcess;
using System.ComponentModel;
using System.Reflection;
using System.IO;

namespace SelviNex.M3Services
{
    public class M3Services : ServiceBase
    {
        private ConfigServices _configServices;
        private MonitorTcp _monitorTcp;
        private IContainer components;

        public M3Services()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            string cfgName = "M3ServicesConfig.xml";
            // Get the path where the executable is loaded (where the config file should be as well) and make it the current directory
            string cfgDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string cfgPath = Path.Combine(cfgDir, cfgName);
            // Makes relative paths resolve against the executable's folder rather than the
            // directory the service was started in.
            Directory.SetCurrentDirectory(cfgDir);
            try
            {
                //Get the configuration
                _configServices = new ConfigServices(cfgPath);

                // load AppLog configuration
                AppLog.Enabled = _configServices.LogEnabled;
                // Applied only after ConfigServices returns, so anything logged while reading the
                // file used AppLog's defaults.
                AppLog.LogDirectory = _configServices.LogDirectory;
                AppLog.LogDebugLevel = _configServices.LogDebugLevel;
                // Logged at Summary, so it appears only when the configured level is Summary or
                // higher.
                AppLog.WriteEntry(AppLog.EType.Summary, "M3Services Started", MethodBase.GetCurrentMethod().Name);

                // A port of zero or less leaves the service running without a listener.
                if (_configServices.Port > 0)
                {
                    _monitorTcp = new MonitorTcp(_configServices);
                    _monitorTcp.Start();
                }
            }
            catch (Exception ex)
            {
                AppLog.WriteEntry(AppLog.EType.Error, string.Format("M3Services error: {0}", ex.Message), MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        protected override void OnStop()
        {
            try
            {
                // stop services
                if (_monitorTcp != null)
                {
                    // Null when the port was not positive or when OnStart failed before creating
                    // the listener.
                    _monitorTcp.Stop();
                }

                AppLog.WriteEntry(AppLog.EType.Summary, "M3Services Stopped", MethodBase.GetCurrentMethod().Name);
                // A blank line separates one run from the next in the same daily file.
                AppLog.WriteEmpty();
            }
            catch (Exception ex)
            {
                AppLog.WriteEntry(AppLog.EType.Error, string.Format("M3Services error: {0}", ex.Message), MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Methods for startup and shutdown methods.

        /// <summary>
        /// Sets the name ServiceBase reports for this service.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "M3Services";
        }

        #endregion
    }
}
