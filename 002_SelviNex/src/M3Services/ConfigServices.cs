/*
 * Reads service settings from an XML file whose elements sit under /M3Services: Port, Log/Enabled,
 * Log/Type and Log/Directory. Each element is optional, and a missing one leaves the field default
 * in place. A value that fails to convert is logged and the default kept. A file that cannot be
 * opened or parsed is logged and rethrown. Errors here go through AppLog's settings at the time of
 * the call, because the host applies these values only after the constructor returns.
 */
using System;
using System.IO;
using System.Xml.XPath;

namespace SelviNex.M3Services
{
    class ConfigServices
    {
        private string _configPath;
        /// <summary>
        /// Defaults to false, so a file without Log/Enabled turns logging off.
        /// </summary>
        private bool _logEnabled;
        private AppLog.EType _logDebugLevel = AppLog.EType.Summary;
        private string _logDirectory = "C:";
        /// <summary>
        /// The host starts the TCP listener only when this is positive.
        /// </summary>
        private int _port = 9278;
        private string _rootName = "/M3Services";

        public ConfigServices(string cfgPath)
        {
            _configPath = cfgPath;
            try
            {
                XPathDocument xmlDom = new XPathDocument(_configPath);
                XPathNavigator xmlNav = xmlDom.CreateNavigator();

                string ctrlName = _rootName;
                XPathNodeIterator nodes = xmlNav.Select(ctrlName + "/Command");
                if (nodes.MoveNext())
                {
                    var fileName = nodes.Current.Value;
                    if (string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
                    {
                        fileName = Path.Combine(Path.GetDirectoryName(cfgPath), fileName);
                    }
                }

                nodes = xmlNav.Select(ctrlName + "/Port");
                if (nodes.MoveNext())
                {
                    try
                    {
                        // ValueAsInt throws on text that is not an integer; the catch keeps the
                        // default port.
                        _port = nodes.Current.ValueAsInt;
                    }
                    catch (Exception ex)
                    {
                        AppLog.WriteEntry(AppLog.EType.Error, string.Format("ConfigServices error: {0}", ex.Message), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
                ctrlName = _rootName + "/Log";
                nodes = xmlNav.Select(ctrlName + "/Enabled");
                if (nodes.MoveNext())
                {
                    try
                    {
                        // ValueAsBoolean accepts the XML forms "true", "false", "1" and "0".
                        _logEnabled = nodes.Current.ValueAsBoolean;
                    }
                    catch (Exception ex)
                    {
                        AppLog.WriteEntry(AppLog.EType.Error, string.Format("ConfigServices error: {0}", ex.Message), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
                nodes = xmlNav.Select(ctrlName + "/Type");
                if (nodes.MoveNext())
                {
                    try
                    {
                        // Matching ignores case, so "warning" works, and a numeric string is also
                        // accepted. Example: "5" parses to an undefined level 5, which lets Error,
                        // Summary and Warning through but not All.
                        _logDebugLevel = (AppLog.EType)Enum.Parse(typeof(AppLog.EType), nodes.Current.Value, true);
                    }
                    catch (Exception ex)
                    {
                        AppLog.WriteEntry(AppLog.EType.Error, string.Format("ConfigServices error: {0}", ex.Message), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
                nodes = xmlNav.Select(ctrlName + "/Directory");
                if (nodes.MoveNext())
                {
                    // Taken verbatim and used as the log folder without any check.
                    _logDirectory = nodes.Current.Value;
                }
            }
            catch (Exception ex)
            {
                AppLog.WriteEntry(AppLog.EType.Error, $"ConfigServices error: {ex.Message}", System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Rethrows with the original stack, so a broken file stops OnStart.
                throw;
            }
        }

        #region Properties

        public string ConfigPath { get => _configPath; }
        public AppLog.EType LogDebugLevel { get => _logDebugLevel; }
        public string LogDirectory { get => _logDirectory; }
        public bool LogEnabled { get => _logEnabled; }
        public int Port { get => _port; }
        public string RootName { get => _rootName; }

        #endregion
    }
}
