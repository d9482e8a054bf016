/*
 * Handles one framed request read from a TCP stream. A frame is a type byte, an 8-byte length,
 * then a body made of header lines, a blank line and a payload. The X-M3-ServiceName header
 * chooses the service, and the payload is passed to the base class's ProcessRequest. On success
 * ResponseText is written back; otherwise an ERROR or ERROR1 text is written. The step string
 * records progress so that error messages say where handling stopped. Execute returns true only
 * when the service succeeded, and CharWriter is flushed on every path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace SelviNex.M3Services
{
    class RequestHandlerTcp : RequestHandlerStream
    {
        private const string HEADER_SERVICE_NAME = "X-M3-ServiceName";
        private const int READ_BUFF_LENGTH = 4096;
        private const byte STREAM_TYPE_FILE = 1;
        /// <summary>
        /// A 50 ms sleep times 200 tries gives about 10 seconds of waiting in total for body data,
        /// because tries is never reset.
        /// </summary>
        private const int TCP_READ_TIMEOUT = 50;
        private const int TCP_READ_ATTEMPTS_MAX = 200;

        public RequestHandlerTcp(Stream newStream) : base(newStream, TCP_READ_TIMEOUT)
        {
        }


        public override bool Execute()
        {
            bool result = false;
            int length = 0;
            MemoryStream requestMemory;
            string msgError = null;
            Dictionary<string, string> headers = new Dictionary<string, string>();
            byte[] bytes = new byte[READ_BUFF_LENGTH];
            int readLength, readNow;
            StringBuilder sb = new StringBuilder();
            string svcName = "";
            string step = "init";
            try
            {
                // Read network header
                step = "network header";
                readLength = ByteReader.Read(bytes, 0, 1);
                // Any type byte other than 1 leaves length at 0, so the "No request data" branch
                // also runs and keeps this first message.
                if (bytes[0] == STREAM_TYPE_FILE)
                {
                    for (int ii = 0; ii < 8; ii++)
                    {
                        // The eight length bytes overwrite bytes[0..7], including the type byte
                        // already checked.
                        readLength = ByteReader.Read(bytes, ii, 1);
                    }
                    // Uses machine byte order; on little-endian hardware 10 00 00 00 00 00 00 00
                    // gives 16. A length above int.MaxValue throws OverflowException, which the
                    // outer catch turns into an ERROR line.
                    length = Convert.ToInt32(BitConverter.ToInt64(bytes, 0));
                }
                else
                {
                    var tx = "Invalid header type";
                    msgError = string.Format("ERROR: ({0}) {1} - {2}", step, tx, bytes[0]);
                    AppLog.WriteEntry(AppLog.EType.Error, $"{tx} -> ({step}) {bytes[0]}", "Execute");
                }

                if (length > 0)
                {
                    step = "network data";
                    // Initial capacity is capped at the buffer size; the stream grows as data
                    // arrives.
                    requestMemory = new MemoryStream(Math.Min(length, READ_BUFF_LENGTH));
                    try
                    {
                        int tries = 0;
                        // Ends when the body is complete, the stream stops being readable, or the
                        // tries run out. A short body is then parsed as it stands.
                        while (length > 0 && CanRead && tries < (TCP_READ_ATTEMPTS_MAX))
                        {
                            // The cast requires the stream to be a NetworkStream; any other type
                            // throws InvalidCastException, which the outer catch handles.
                            while (!((System.Net.Sockets.NetworkStream)_requestStream).DataAvailable && tries < TCP_READ_ATTEMPTS_MAX)
                            {
                                Thread.Sleep(TCP_READ_TIMEOUT);
                                tries++;
                                step = $"network wait {length},{tries}";
                            }
                            if (((System.Net.Sockets.NetworkStream)_requestStream).DataAvailable)
                            {
                                step = $"network read {length},{tries}";
                                // Example: a length of 10000 reads at most 4096, 4096, then 1808.
                                // A short read only lowers length by the bytes actually received.
                                readNow = (length > READ_BUFF_LENGTH ? READ_BUFF_LENGTH : length);
                                readLength = ByteReader.Read(bytes, 0, readNow);
                                requestMemory.Write(bytes, 0, readLength);

                                length -= readLength;
                            }
                        }

                        // Rewinds so parsing starts at the first body byte.
                        requestMemory.Position = 0;
                        StreamReader readerRequest = new StreamReader(requestMemory);
                        try
                        {
                            string line;
                            do
                            {
                                // ReadLine returns null at end of data, which ends the loop the
                                // same way a blank line does.
                                line = readerRequest.ReadLine();
                                AppLog.WriteEntry(AppLog.EType.All, string.Format("ServiceRequestTcp: line={0}", line), "Execute");

                                int pos = line == null ? -1 : line.IndexOf(':');
                                if (pos > -1)
                                {
                                    // Splits at the first colon, so "X-M3-ServiceName: Mail" gives
                                    // the key "X-M3-ServiceName" and the value "Mail". Lines
                                    // without a colon are ignored. A repeated name throws
                                    // ArgumentException, and key matching is case-sensitive.
                                    headers.Add(line.Substring(0, pos).Trim(), line.Substring(pos + 1).Trim());
                                }
                                step = $"header {headers.Count}";
                            }
                            while (!string.IsNullOrEmpty(line));

                            if (headers.ContainsKey(HEADER_SERVICE_NAME))
                            {
                                step = "service request";
                                svcName = headers[HEADER_SERVICE_NAME];
                                AppLog.WriteEntry(AppLog.EType.All, string.Format("ServiceRequestTcp: serviceName={0}", svcName), "Execute");

                                // Everything after the blank line is the payload passed to the
                                // service.
                                sb.Append(readerRequest.ReadToEnd());

                                ResultBase response = base.ProcessRequest(svcName, sb.ToString());

                                if (response.Code == 0)
                                {
                                    step = $"response {ResponseText.Length}";
                                    // Written without a line ending, so the client receives
                                    // ResponseText exactly.
                                    CharWriter.Write(ResponseText);
                                    result = true;
                                    AppLog.WriteEntry(AppLog.EType.All, "ServiceRequestTcp: OK", "Execute");
                                }
                                else
                                {
                                    // A ResultVersion1 error is tagged ERROR1 and followed by a
                                    // blank line and its Content. Content is appended to Message
                                    // here only for the log entry.
                                    string tag = response is ResultVersion1 ? "ERROR1" : "ERROR";
                                    CharWriter.WriteLine($"{tag}: {response.Message}");
                                    if (response is ResultVersion1)
                                    {
                                        var response1 = (ResultVersion1)response;
                                        if (!string.IsNullOrEmpty(response1.Content))
                                        {
                                            CharWriter.WriteLine();
                                            CharWriter.WriteLine(response1.Content);
                                            response.Message = $"{response.Message}\r\n{response1.Content}";
                                        }
                                    }
                                    AppLog.WriteEntry(AppLog.EType.Error, string.Format("ServiceRequestTcp: Service Error {0}", response.Message), "Execute");
                                }
                            }
                            else
                            {
                                var tx = "Service name error";
                                msgError = string.Format("ERROR: {0}", tx);
                                AppLog.WriteEntry(AppLog.EType.Error, tx, "Execute");
                            }
                        }
                        finally
                        {
                            readerRequest.Dispose();
                        }
                    }
                    finally
                    {
                        requestMemory.Dispose();
                    }
                }
                else
                {
                    var tx = "No request data";
                    msgError = string.IsNullOrEmpty(msgError) ? string.Format("ERROR: ({0}) {1}", step, tx) : msgError;
                    AppLog.WriteEntry(AppLog.EType.Error, $"{tx} -> ({step}) {tx}", "Execute");
                }
            }
            catch (Exception ex)
            {
                var tx = "Internal Server Error";
                msgError = string.Format("ERROR: ({0}) {1}", step, ex.Message);
                AppLog.WriteEntry(AppLog.EType.Error, $"{tx} -> ({step}) {ex.Message}", "Execute");
            }

            // Set only for framing, header and exception failures; service errors were already
            // written above.
            if (!string.IsNullOrEmpty(msgError))
            {
                CharWriter.WriteLine(msgError);
            }
            CharWriter.Flush();

            return result;
        }
    }
}
