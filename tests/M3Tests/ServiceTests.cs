/*
 * Runs each service end to end. Every test gets its own temp directory, a free port and a
 * MonitorTcp built from a settings file written there. Requests go through the M3ServicesCmd.exe
 * client, so replies arrive as the text of the client's reply file. Local servers play the remote
 * side: an SMTP sink, HTTP listeners for the address check, and a pyftpdlib server run with
 * python3, with openssl making a certificate for the TLS case. ServiceHostTests instead copies the
 * built files and runs the service under mono-service, checking that it answers and logs its start
 * and stop.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SelviNex.M3Services;
using SelviNex.Stubs;
using Xunit;

namespace M3Tests
{
    /// <summary>MonitorTcp and RequestHandlerTcp with the real settings class, requests sent by M3ServicesCmd.exe.</summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the config written there can
        /// already name this directory and port. xUnit builds a new instance for each test, so no
        /// two tests share them.
        /// </summary>
        readonly string _dir = Helpers.NewTempDir();
        readonly int _port = Helpers.FreePort();
        readonly MonitorTcp _monitor;

        /// <summary>
        /// The settings are read through ConfigServices, and AppLog's static switches are set from
        /// them before the monitor starts. This puts the log file in _dir, where
        /// ExecSendsBackProgramOutput reads it.
        /// </summary>
        public ServiceTests()
        {
            string config = Path.Combine(_dir, "M3ServicesConfig.xml");
            File.WriteAllText(config, string.Format("<M3Services><Port>{0}</Port><Log><Enabled>true</Enabled><Type>All</Type><Directory>{1}</Directory></Log></M3Services>", _port, _dir));
            var settings = new ConfigServices(config);
            AppLog.Enabled = settings.LogEnabled;
            AppLog.LogDirectory = settings.LogDirectory;
            AppLog.LogDebugLevel = settings.LogDebugLevel;
            _monitor = new MonitorTcp(settings);
            _monitor.Start();
        }

        /// <summary>
        /// xUnit calls Dispose after each test, which stops the monitor so its listener doesn't
        /// outlive the test.
        /// </summary>
        public void Dispose()
        {
            _monitor.Stop();
        }

        string Send(string service, string body)
        {
            // The request text is an optional header line, a blank line, then the body:
            // Send("XmlExec", "<x/>") gives "X-M3-ServiceName: XmlExec\r\n\r\n<x/>". A null
            // service leaves only the blank line, which RequestErrorsAreSentBack expects to fail
            // as a service name error.
            return Helpers.SendRequest(_port, (service == null ? "" : "X-M3-ServiceName: " + service + "\r\n") + "\r\n" + body);
        }

        [Fact]
        public void ConfigServicesReadsSettingsFile()
        {
            // A second file beside the test's own config checks parsing alone: Type "warning" in
            // lower case still maps to EType.Warning.
            string config = Path.Combine(_dir, "other.xml");
            File.WriteAllText(config, "<M3Services><Port>1234</Port><Log><Enabled>false</Enabled><Type>warning</Type><Directory>/var/tmp</Directory></Log></M3Services>");
            var settings = new ConfigServices(config);
            Assert.Equal(1234, settings.Port);
            Assert.False(settings.LogEnabled);
            Assert.Equal(AppLog.EType.Warning, settings.LogDebugLevel);
            Assert.Equal("/var/tmp", settings.LogDirectory);
            // A Port that isn't a number falls back to 9278 rather than throwing, while a missing
            // file does throw.
            File.WriteAllText(config, "<M3Services><Port>x</Port></M3Services>");
            Assert.Equal(9278, new ConfigServices(config).Port);
            Assert.ThrowsAny<Exception>(() => new ConfigServices(Path.Combine(_dir, "missing.xml")));
        }

        [Fact]
        public void ExecSendsBackProgramOutput()
        {
            // /bin/echo prints its arguments plus a newline, hence TrimEnd. The log line shows the
            // request went through the logger configured in the constructor.
            Assert.Equal("hello world", Send("XmlExec", "<M3ExecRequest><FileName>/bin/echo</FileName><Arguments>hello world</Arguments></M3ExecRequest>").TrimEnd());
            Assert.Contains("ServiceRequestTcp: serviceName=XmlExec", File.ReadAllText(Path.Combine(_dir, AppLog.LogName)));
            // An empty request is rejected by the provider, with the reply prefixed ERROR: and no
            // number.
            Assert.StartsWith("ERROR: ProviderXmlExec.ProcessRequest: FileName is required", Send("XmlExec", "<M3ExecRequest/>"));
        }

        [Fact]
        public void EmailReachesSmtpServerWithRecipientsAndAttachment()
        {
            // The sink is listening once it is constructed, so its port can go straight into the
            // request.
            var sink = new SmtpSink();
            string attachment = Path.Combine(_dir, "invoice.txt");
            File.WriteAllText(attachment, "attached text");
            string reply = Send("XmlEmail", string.Format("<M3EmailRequest><Server>127.0.0.1</Server><Port>{0}</Port><From>erp@example.com</From>" +
                "<To>a@example.com,b@example.com</To><Cc>c@example.com</Cc><Bcc>d@example.com</Bcc><Subject>Invoice 1001</Subject>" +
                "<Body>See attached</Body><Html>N</Html><Secure>N</Secure><Attachment>{1}</Attachment></M3EmailRequest>", sink.Port, attachment));
            // Waits up to five seconds for the sink to finish DATA. The service reply is the
            // failure message, so a send error shows in the test output.
            Assert.True(sink.Received.WaitOne(5000), reply);
            // Every address from To, Cc and Bcc reaches the server as its own recipient, in that
            // order, with the comma-separated To list split into two.
            Assert.Equal(new[] { "a@example.com", "b@example.com", "c@example.com", "d@example.com" }, sink.Recipients.ToArray());
            Assert.Contains("Subject: Invoice 1001", sink.Data.ToString());
            // Only the attachment's file name is looked for in the raw message lines, not its
            // decoded content.
            Assert.Contains("invoice.txt", sink.Data.ToString());
        }

        [Fact]
        public void CreditCardSaleComesBackAsResponseXml()
        {
            // The request names no payment server, yet the reply is still a response document,
            // with Approved false and the ReferenceDoc carried back as InvoiceNumber.
            string reply = Send("XmlCreditCard", "<M3CreditCardRequest><Method>SALE</Method><ReferenceDoc>INV-7</ReferenceDoc><TransactionAmount>10.00</TransactionAmount></M3CreditCardRequest>");
            Assert.Contains("<M3CreditCardResponse", reply);
            Assert.Contains("<Approved>false</Approved>", reply);
            Assert.Contains("<InvoiceNumber>INV-7</InvoiceNumber>", reply);
        }

        [Fact]
        public void FedExAVAnswersFromCarrierServerOrFaultWithContent()
        {
            // CarrierServer answers the address check over HTTP on a free port, and the reply
            // carries the line back in upper case.
            int port = Helpers.FreePort();
            HttpListener server = CarrierServer.Start(port);
            try
            {
                string request = "<M3FedExAVRequest><AccessKey>KEY</AccessKey><AddressToCheck><AddressLines><Line>1 elm st</Line></AddressLines><City>Reno</City></AddressToCheck>" +
                    "<Url>http://127.0.0.1:" + port + "/</Url></M3FedExAVRequest>";
                string reply = Send("XmlFedExAV", request);
                Assert.Contains("<M3FedExAVResponse", reply);
                Assert.Contains("<Line>1 ELM ST</Line>", reply);

                // Without an AccessKey the request fails. The error message is followed by a blank
                // line and then returned content starting with an Errors element.
                reply = Send("XmlFedExAV", request.Replace("<AccessKey>KEY</AccessKey>", ""));
                Assert.StartsWith("ERROR1: ProviderXmlFedExAV.ProcessRequest:", reply);
                Assert.Contains("\n\n<Errors>", reply.Replace("\r", ""));
            }
            finally
            {
                server.Close();
            }

            // a fault that carries no detail element is still an error result of the provider
            int faultPort = Helpers.FreePort();
            // BeginGetContext is called once, so this listener serves a single request: an HTTP
            // 500 carrying a SOAP fault with faultcode and faultstring only.
            var faultServer = new HttpListener();
            faultServer.Prefixes.Add("http://127.0.0.1:" + faultPort + "/");
            faultServer.Start();
            faultServer.BeginGetContext(ar =>
            {
                HttpListenerContext context = faultServer.EndGetContext(ar);
                byte[] fault = Encoding.UTF8.GetBytes("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault>" +
                    "<faultcode>soap:Server</faultcode><faultstring>Service unavailable</faultstring></soap:Fault></soap:Body></soap:Envelope>");
                context.Response.StatusCode = 500;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(fault, 0, fault.Length);
                context.Response.Close();
            }, null);
            try
            {
                // The faultstring becomes the provider's error message after the ERROR1 prefix.
                Assert.StartsWith("ERROR1: ProviderXmlFedExAV.ProcessRequest: Service unavailable", Send("XmlFedExAV",
                    "<M3FedExAVRequest><AccessKey>KEY</AccessKey><AddressToCheck><AddressLines><Line>1 elm st</Line></AddressLines></AddressToCheck><Url>http://127.0.0.1:" + faultPort + "/</Url></M3FedExAVRequest>"));
            }
            finally
            {
                faultServer.Close();
            }
        }

        [Fact]
        public void ExcelTurnsTabSeparatedFileIntoXlsx()
        {
            string input = Path.Combine(_dir, "report.txt");
            string output = Path.Combine(_dir, "report.xlsx");
            // A title line, a header line, then two data rows of five tab-separated columns.
            // "00123" keeps its leading zeros only if its column is text.
            File.WriteAllLines(input, new[] { "Sales report", "Amount\tDate\tTime\tCount\tCode", "1234.5\t2024-03-15\t13:45:00\t7\t00123", "-2\t2024-12-01\t08:00:00\t8\t00456" });
            // TitleCount and HeaderCount keep the first two lines as plain strings (A1, E2).
            // ColumnFormat gives one code per column, which the assertions below pin down: R2 is
            // right-aligned with two decimals, D a date, T a time, G general and X text.
            string request = string.Format("<M3ExcelRequest><InputPath>{0}</InputPath><OutputPath>{1}</OutputPath><TitleCount>1</TitleCount><HeaderCount>1</HeaderCount><ColumnFormat>R2\tD\tT\tG\tX</ColumnFormat></M3ExcelRequest>", input, output);
            // a success sends no text, which the client writes as an empty ERROR line
            Assert.Equal("ERROR:", Send("XmlExcel", request).Trim());
            // The workbook is opened from disk with EPPlus to check the cells the service wrote.
            using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(output)))
            {
                OfficeOpenXml.ExcelWorksheet sheet = package.Workbook.Worksheets[1];
                Assert.Equal("Sales report", sheet.Cells["A1"].Value);
                Assert.Equal("Code", sheet.Cells["E2"].Value);
                // Traced through R2, the text 1234.5 becomes the number 1234.5 with format 0.00,
                // and row 4 shows the column is right-aligned.
                Assert.Equal(1234.5, sheet.Cells["A3"].Value);
                Assert.Equal("0.00", sheet.Cells["A3"].Style.Numberformat.Format);
                Assert.Equal(OfficeOpenXml.Style.ExcelHorizontalAlignment.Right, sheet.Cells["A4"].Style.HorizontalAlignment);
                // D stores the date as its OLE Automation serial number, so 2024-03-15 is compared
                // against ToOADate, with format m/d/yyyy.
                Assert.Equal(new DateTime(2024, 3, 15).ToOADate(), sheet.Cells["B3"].Value);
                Assert.Equal("m/d/yyyy", sheet.Cells["B3"].Style.Numberformat.Format);
                Assert.Equal("h:mm:ss", sheet.Cells["C3"].Style.Numberformat.Format);
                // G turns "8" into the double 8.0 under General, while X keeps "00123" as a string
                // with text format @.
                Assert.Equal(8.0, sheet.Cells["D4"].Value);
                Assert.Equal("General", sheet.Cells["D4"].Style.Numberformat.Format);
                Assert.Equal("00123", sheet.Cells["E3"].Value);
                Assert.Equal("@", sheet.Cells["E3"].Style.Numberformat.Format);
            }
            // Pointing InputPath at a file that doesn't exist yields an ERROR1 reply instead of a
            // workbook.
            Assert.StartsWith("ERROR1: ProviderXmlExcel.ProcessRequest:", Send("XmlExcel", request.Replace("report.txt", "missing.txt")));
            // an empty column format, here after a trailing tab, is a text column
            Assert.Equal("ERROR:", Send("XmlExcel", request.Replace("X</ColumnFormat>", "X\t</ColumnFormat>").Replace("report.xlsx", "report2.xlsx")).Trim());
            // The new output name makes this check prove that the second request wrote its own
            // file.
            Assert.True(File.Exists(Path.Combine(_dir, "report2.xlsx")));
        }

        /// <summary>An FTP server over Debian's pyftpdlib that requires TLS: python3 script PORT ROOT CERTDIR.</summary>
        const string FtpsServer = "import sys\nfrom pyftpdlib.authorizers import DummyAuthorizer\nfrom pyftpdlib.handlers import TLS_FTPHandler\nfrom pyftpdlib.servers import FTPServer\n" +
            "a = DummyAuthorizer()\na.add_anonymous(sys.argv[2], perm='elradfmwMT')\nh = TLS_FTPHandler\nh.authorizer = a\nh.tls_control_required = True\n" +
            "h.certfile = sys.argv[3] + '/cert.pem'\nh.keyfile = sys.argv[3] + '/key.pem'\nFTPServer(('127.0.0.1', int(sys.argv[1])), h).serve_forever()\n";

        /// <summary>Starts Debian's python3 with the arguments ({0} is a free loopback port) and waits for the server.</summary>
        static System.Diagnostics.Process StartFtpServer(string arguments, out int port)
        {
            // Reserves a port, then starts python3 with that port substituted for {0} in the
            // arguments.
            port = Helpers.FreePort();
            var server = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/bin/python3",
                string.Format(arguments, port)) { UseShellExecute = false, RedirectStandardError = true });
            // Tries to connect up to 50 times, 100 ms apart, about five seconds in all. If the
            // server never listens, the loop just ends and the process is returned anyway.
            for (int i = 0; i < 50; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
            return server;
        }

        /// <summary>
        /// Builds an anonymous plain FTP request to the local server. options is inserted as extra
        /// elements, as the FTPS test does with TlsFingerprint and AcceptCertificate. The reply is
        /// trimmed, so FileExists answers compare as Y or N.
        /// </summary>
        string Ftp(int port, string method, string remotePath, string localPath = "", string options = "")
        {
            return Send("XmlFtp", string.Format("<M3FtpRequest><Method>{0}</Method><HostName>127.0.0.1</HostName><PortNumber>{1}</PortNumber><UserName>anonymous</UserName>" +
                "<Password>m3</Password><Secure>N</Secure><RemotePath>{2}</RemotePath><LocalPath>{3}</LocalPath>{4}</M3FtpRequest>", method, port, remotePath, localPath, options)).TrimEnd();
        }

        [Fact]
        public void FtpMethodsWorkAgainstLocalServer()
        {
            string root = Helpers.NewTempDir();
            string local = Helpers.NewTempDir();
            File.WriteAllText(Path.Combine(local, "a.txt"), "A");
            File.WriteAllText(Path.Combine(local, "b.txt"), "B");
            File.WriteAllText(Path.Combine(local, "x&y.csv"), "XY");
            int port;
            // -w allows writes and -d serves the root temp directory, so results can be checked
            // directly on disk.
            using (System.Diagnostics.Process server = StartFtpServer("-m pyftpdlib -i 127.0.0.1 -p {0} -w -d " + root, out port))
            {
                try
                {
                    // Paths separated by | are handled one by one, so both /in and /done are
                    // created.
                    Ftp(port, "CreateDirectory", "/in|/done");
                    Assert.True(Directory.Exists(Path.Combine(root, "done")));
                    // Local sources take wildcards and |. ~ampersand~ in a name is read as &, so
                    // x~ampersand~y.csv arrives as x&y.csv.
                    Ftp(port, "PutFiles", "/in/", local + "/*.txt|" + local + "/x~ampersand~y.csv");
                    Assert.Equal("XY", File.ReadAllText(Path.Combine(root, "in", "x&y.csv")));
                    Assert.Equal("Y", Ftp(port, "FileExists", "/in/a.txt"));
                    string back = Helpers.NewTempDir();
                    // The trailing slash makes LocalPath a directory, and only the two .txt files
                    // come back.
                    Ftp(port, "GetFiles", "/in/*.txt", back + "/");
                    Assert.Equal(new[] { "a.txt", "b.txt" }, Directory.GetFiles(back).Select(Path.GetFileName).OrderBy(n => n).ToArray());
                    // MoveFile takes source and target in one RemotePath, split by |.
                    Ftp(port, "MoveFile", "/in/a.txt|/done/a.txt");
                    Assert.True(File.Exists(Path.Combine(root, "done", "a.txt")));
                    Ftp(port, "RemoveFiles", "/in/*.txt");
                    Assert.Equal("N", Ftp(port, "FileExists", "/in/b.txt"));
                    // With nothing left to match, RemoveFiles reports an error naming the pattern
                    // rather than succeeding quietly.
                    Assert.StartsWith("ERROR1: ProviderXmlFtp.ProcessRequest: No file matches /in/*.txt", Ftp(port, "RemoveFiles", "/in/*.txt"));
                    // A method name the provider doesn't handle is answered with a not-implemented
                    // error.
                    Assert.Equal("ERROR1: ProviderXmlFtp.ProcessRequest: Rename method not implemented", Ftp(port, "Rename", "/in/x"));
                }
                finally
                {
                    // The server runs until stopped, so the process is killed here even when an
                    // assertion failed.
                    server.Kill();
                }
            }
        }

        [Fact]
        public void FtpsChecksServerCertificateFingerprint()
        {
            string root = Helpers.NewTempDir();
            string local = Helpers.NewTempDir();
            File.WriteAllText(Path.Combine(local, "tls.txt"), "TLS");
            File.WriteAllText(Path.Combine(local, "ftps.py"), FtpsServer);
            // openssl makes a self-signed key and certificate valid for one day, with the key
            // unencrypted (-nodes). The script loads both by name from this directory.
            Helpers.Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=127.0.0.1 -keyout " + local + "/key.pem -out " + local + "/cert.pem");
            // openssl prints a label, '=', then the colon-separated hex digest, so the part after
            // '=' is the fingerprint.
            string fingerprint = Helpers.Run("openssl", "x509 -noout -fingerprint -sha1 -in " + local + "/cert.pem").Split('=')[1].Trim();
            int port;
            // The script gets the port, the served root and the certificate directory as its three
            // arguments.
            using (System.Diagnostics.Process server = StartFtpServer(local + "/ftps.py {0} " + root + " " + local, out port))
            {
                try
                {
                    // a TLS fingerprint asks for FTP over TLS, and the certificate is checked against it
                    Ftp(port, "PutFiles", "/", local + "/tls.txt", "<TlsFingerprint>" + fingerprint + "</TlsFingerprint>");
                    Assert.Equal("TLS", File.ReadAllText(Path.Combine(root, "tls.txt")));
                    // A fingerprint other than the server certificate's makes the request fail,
                    // even with AcceptCertificate set to Y.
                    Assert.StartsWith("ERROR1: ProviderXmlFtp.ProcessRequest:", Ftp(port, "FileExists", "/tls.txt", "",
                        "<AcceptCertificate>Y</AcceptCertificate><TlsFingerprint>" + string.Join(":", Enumerable.Repeat("00", 20)) + "</TlsFingerprint>"));
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        [Fact]
        public void RequestErrorsAreSentBack()
        {
            // A service name with no provider and a request with no name header fail with
            // different ERROR: messages.
            Assert.Equal("ERROR: Unknown service: Nope", Send("Nope", "<x/>").TrimEnd());
            Assert.Equal("ERROR: Service name error", Send(null, "<x/>").TrimEnd());
            // These tests skip the client and write nine raw bytes. The service reports the first
            // byte as the header type and rejects 2, while a 1 followed by zeros gets as far as
            // finding no request data.
            using (var client = new TcpClient("127.0.0.1", _port))
            {
                client.GetStream().Write(new byte[] { 2, 0, 0, 0, 0, 0, 0, 0, 0 }, 0, 9);
                // The error comes back as a text line on the same connection.
                Assert.Equal("ERROR: (network header) Invalid header type - 2", new StreamReader(client.GetStream()).ReadLine());
            }
            using (var client = new TcpClient("127.0.0.1", _port))
            {
                client.GetStream().Write(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 }, 0, 9);
                Assert.Equal("ERROR: (network header) No request data", new StreamReader(client.GetStream()).ReadLine());
            }
        }
    }

    public class ServiceHostTests
    {
        [Fact]
        public void ServiceStartsUnderMonoServiceAnswersAndStops()
        {
            // Copies the built files, minus the test runner's own, into a fresh directory that
            // becomes the service's working directory, alongside its config and log.
            string dir = Helpers.NewTempDir();
            foreach (string file in Directory.GetFiles(Helpers.BinDir).Where(f => !f.Contains("xunit") && !f.Contains("TestPlatform")))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            int port = Helpers.FreePort();
            File.WriteAllText(Path.Combine(dir, "M3ServicesConfig.xml"), string.Format("<M3Services><Port>{0}</Port><Log><Enabled>true</Enabled><Type>Summary</Type><Directory>{1}</Directory></Log></M3Services>", port, dir));
            // --no-daemon keeps mono-service in the foreground, so the started process is the
            // service itself. The lock file goes in the temp directory.
            var psi = new System.Diagnostics.ProcessStartInfo("mono-service", "--no-daemon -l:" + Path.Combine(dir, "lock") + " M3Services.exe") { WorkingDirectory = dir, UseShellExecute = false };
            using (var service = System.Diagnostics.Process.Start(psi))
            {
                string reply = "";
                // Retries every 200 ms, up to 50 times (about ten seconds), until the echo request
                // answers "up". Earlier tries fail while the service is still starting.
                for (int i = 0; i < 50 && !reply.StartsWith("up"); i++)
                {
                    System.Threading.Thread.Sleep(200);
                    reply = Helpers.SendRequest(port, "X-M3-ServiceName: XmlExec\r\n\r\n<M3ExecRequest><FileName>/bin/echo</FileName><Arguments>up</Arguments></M3ExecRequest>");
                }
                // SIGTERM is sent through kill, and the test expects the service to stop on it and
                // write its Stopped line. Process.Kill would send SIGKILL instead.
                System.Diagnostics.Process.Start("kill", "-TERM " + service.Id).WaitForExit();
                Assert.True(service.WaitForExit(10000));
                Assert.Equal("up", reply.TrimEnd());
            }
            // Exactly one log file matching M3_*.log must exist, and it must hold both the start
            // and the stop line.
            string log = File.ReadAllText(Directory.GetFiles(dir, "M3_*.log").Single());
            Assert.Contains("M3Services Started", log);
            Assert.Contains("M3Services Stopped", log);
        }
    }
}
