/*
 * Runs a program named in an XML request as a child process, waits for it to finish and collects
 * its output. ProcessRequest copies the file name, arguments and verb into fields. Execute then
 * starts the process without a window, with standard output and error redirected to OnOutput,
 * which logs each line and appends it to ResponseText. After exit, Execute logs, sets _hasExited,
 * kills the process if it is still running and disposes it. The returned result reports only
 * success or a Code -1 message; the output has to be read from ResponseText.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;
using System.Web.Script.Serialization;

namespace SelviNex.M3Services
{
    /// <summary>
    /// uses the command line to execute a program
    /// </summary>
    class ProviderXmlExec : ProviderXml
    {
        #region "private fields"
        private string _arguments;
        private string _fileName;
        private bool _hasExited;
        private Process _process;
        private string _verb;
        #endregion

        #region "methods"
        public override ResultBase ProcessRequest(string reqXml)
        {
            ResultBase result = new ResultBase();
            ResponseXml = "";

            try
            {
                StringReader sr = new StringReader(reqXml);
                XmlSerializer serializer = new XmlSerializer(typeof(M3ExecRequest));
                M3ExecRequest req = serializer.Deserialize(sr) as M3ExecRequest;

                // log
                AppLog.WriteEntry(AppLog.EType.All, req.FileName, "ProviderXmlExec.ProcessRequest");

                // process request
                _fileName = req.FileName;
                if (!string.IsNullOrEmpty(_fileName))
                {
                    if (!string.IsNullOrEmpty(req.Arguments))
                    {
                        _arguments = req.Arguments;
                    }
                    if (!string.IsNullOrEmpty(req.Verb))
                    {
                        _verb = req.Verb;
                    }
                    Execute();
                }
                else
                {
                    result.Code = -1;
                    result.Message = "ProviderXmlExec.ProcessRequest: FileName is required";
                }
            }
            catch (Exception ex)
            {
                result.Code = -1;
                result.Message = String.Format("ProviderXmlExec.ProcessRequest: {0}", ex.Message);
            }
            return result;
        }

        private void Execute()
        {
            // process info
            _process = new Process();
            _process.StartInfo.FileName = _fileName;
            if (!string.IsNullOrEmpty(_arguments))
            {
                _process.StartInfo.Arguments = _arguments;
            }
            if (!string.IsNullOrEmpty(_verb))
            {
                _process.StartInfo.Verb = _verb;
            }
            _process.StartInfo.CreateNoWindow = true;
            // UseShellExecute must be false for output and error redirection to be allowed; with
            // it true, Start throws.
            _process.StartInfo.UseShellExecute = false;
            DataReceivedEventHandler recvEvent = new DataReceivedEventHandler(OnOutput);
            _process.StartInfo.RedirectStandardOutput = true;
            // One handler serves both streams, so stdout and stderr lines are mixed in
            // ResponseText in the order they arrive.
            _process.OutputDataReceived += recvEvent;
            _process.StartInfo.RedirectStandardError = true;
            _process.ErrorDataReceived += recvEvent;

            // start process
            _process.Start();
            // Asynchronous reading can begin only after Start. From here on, lines reach OnOutput
            // on thread-pool threads.
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            AppLog.WriteEntry(AppLog.EType.All,
                String.Format("ProviderExec started (pid={0}): {1}", _process.Id, _fileName), MethodBase.GetCurrentMethod().Name);

            // check for exit
            try
            {
                // WaitForExit with no timeout blocks until the child exits. Because the streams
                // are read asynchronously, it also waits for their end-of-stream, so the last
                // output lines are delivered first.
                _process.WaitForExit();
            }
            catch (Exception ex)
            {
                AppLog.WriteEntry(AppLog.EType.Error, String.Format("ProviderExec error (pid={0}): {1}", _process.Id, ex.Message), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // The flag is set before disposal, so any late OnOutput call skips its work
                // instead of touching a disposed process.
                _hasExited = true;
                AppLog.WriteEntry(AppLog.EType.All,
                    String.Format("ProviderExec finished (pid={0}): {1}", _process.Id, _fileName), MethodBase.GetCurrentMethod().Name);

                // kill it if still running
                if (!_process.HasExited)
                {
                    AppLog.WriteEntry(AppLog.EType.All,
                        String.Format("ProviderExec killing (pid={0}): {1}", _process.Id, _fileName), MethodBase.GetCurrentMethod().Name);
                    _process.Kill();
                }
                _process.Dispose();
            }
        }

        private void OnOutput(
            object sender,
            DataReceivedEventArgs outLine)
        {
            // called from another thread so must check _hasExited again
            if (!_hasExited)
            {
                try
                {
                    // Data is null when a stream closes; the check skips that case and blank
                    // lines.
                    if (!string.IsNullOrEmpty(outLine.Data))
                    {
                        AppLog.WriteEntry(AppLog.EType.All, String.Format("ProviderExec output (pid={0}): {1}", _process.Id, outLine.Data), MethodBase.GetCurrentMethod().Name);
                        // The lock serializes appends from the stdout and stderr callbacks, which
                        // can run at the same time.
                        lock (this)
                        {
                            // Lines are joined with no separator, so "a" followed by "b" gives
                            // "ab".
                            ResponseText += outLine.Data;
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppLog.WriteEntry(AppLog.EType.Error, String.Format("ProviderExec error (pid={0}): {1}", _process.Id, ex.Message), MethodBase.GetCurrentMethod().Name);
                }
            }
        }
        #endregion
    }
}
