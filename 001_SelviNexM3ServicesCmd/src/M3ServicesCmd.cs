using System;
using System.Net.Sockets;
using System.IO;


namespace SelviNex.M3ServicesCmd
{
	/**---------------------------------------------------------------------------
	/// <summary>	A services client. </summary>
	---------------------------------------------------------------------------**/
	internal abstract class ServicesClient
    {
		/**---------------------------------------------------------------------------
		/// <summary>	The input file name. </summary>
		---------------------------------------------------------------------------**/
		string _inputName = "";
		/**---------------------------------------------------------------------------
		/// <summary>	The output name. </summary>
		---------------------------------------------------------------------------**/
		string _outputName = "";
		/**---------------------------------------------------------------------------
		/// <summary>	Name of the server. </summary>
		---------------------------------------------------------------------------**/
		string _serverName = "";
		/**---------------------------------------------------------------------------
		/// <summary>	Executes this function. </summary>
		---------------------------------------------------------------------------**/
		public abstract void Execute();
		/**---------------------------------------------------------------------------
		/// <summary>	Initializes a new instance of the <see cref="ServicesClient"/> class. </summary>
		/// <param name="newServerName">  	Name of the server. </param>
		/// <param name="newInputName">   	Name of the input. </param>
		/// <param name="newOutputName">   	Name of the output. </param>
		---------------------------------------------------------------------------**/
		public ServicesClient(string newServerName, string newInputName, string newOutputName)
        {
            _serverName = newServerName;
            _inputName = newInputName;
            _outputName = newOutputName;
        }

		

		/**---------------------------------------------------------------------------
		/// <summary>	Gets or sets the name of the input. </summary>
		/// <value>	The name of the input. </value>
		---------------------------------------------------------------------------**/
		public string InputName
        {
            get
            {
                return _inputName;
            }
            set
            {
                _inputName = value;
            }
        }

		/**---------------------------------------------------------------------------
		/// <summary>	Gets or sets the name of the output file. </summary>
		/// <value>	The name of the output file. </value>
		---------------------------------------------------------------------------**/
		public string OutputName
        {
            get
            {
                return _outputName;
            }
            set
            {
                _outputName = value;
            }
        }

		/**---------------------------------------------------------------------------
		/// <summary>	Gets or sets the name of the server. </summary>
		/// <value>	The name of the server. </value>
		---------------------------------------------------------------------------**/
		public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                _serverName = value;
            }
        }
    }


	/**---------------------------------------------------------------------------
	/// <summary>	Client for services tcp. </summary>
	---------------------------------------------------------------------------**/
	internal class ServicesClientTcp : ServicesClient
    {
		/// <summary>
		/// Sent as the first header byte to tell the service that the payload is a file.
		/// </summary>
		const byte STREAM_TYPE_FILE = 1;

		/**---------------------------------------------------------------------------
		/// <summary>	The error text. </summary>
		---------------------------------------------------------------------------**/
		string _errorText = "";
		/**---------------------------------------------------------------------------
		/// <summary>	The input file length. </summary>
		---------------------------------------------------------------------------**/
		long _inputFileLength;
		/**---------------------------------------------------------------------------
		/// <summary>	The server port. </summary>
		---------------------------------------------------------------------------**/
		int _serverPort = 9278;
		/**---------------------------------------------------------------------------
		/// <summary>	URI of the server. </summary>
		---------------------------------------------------------------------------**/
		string _serverUri;
		/**---------------------------------------------------------------------------
		/// <summary>	The success. </summary>
		---------------------------------------------------------------------------**/
		bool _success;
		/**---------------------------------------------------------------------------
		/// <summary>	The timeout. </summary>
		---------------------------------------------------------------------------**/
		int _timeout = 5000; // milliseconds

		/**---------------------------------------------------------------------------
		/// <summary>	Initializes a new instance of the <see cref="ServicesClientTcp"/> class. </summary>
		/// <param name="newServerName">  	Name of the server. </param>
		/// <param name="newInputName">   	Name of the input. </param>
		/// <param name="newOutputName">  	Name of the output. </param>
		---------------------------------------------------------------------------**/
		public ServicesClientTcp(string newServerName, string newInputName, string newOutputName)
            : base(newServerName, newInputName, newOutputName)
        {
            //  split the server string by port number if applicable
            string[] addr = ServerName.Split(':');
            int serverPort = 0;
            // "host:9000" gives host "host" and port 9000; a missing, non-numeric or zero port
            // leaves the default 9278.
            string serverIp = addr[0];
            if (addr.Length >= 2)
            {
                int.TryParse(addr[1], out serverPort);
            }
            _serverUri = serverIp;
            //  set the server port
            if (serverPort != 0) _serverPort = serverPort;
        }

        /// <summary>	Executes the services request. </summary>
        public override void Execute()
        {
            TextWriter writer = null;

            writer = OpenOutputWriter();
            if (writer != null)
            {
                try
                {
                    try
                    {
                        var fileInfo = new FileInfo(InputName);
                        // Reading the length throws for a missing input file, so that failure is
                        // reported before any connection attempt.
                        _inputFileLength = fileInfo.Length;
                        ExecuteService(writer);
                    }
                    catch (Exception ex)
                    {
                        _errorText = ex.Message;
                    }
                    // Success means at least one reply line was written; an empty reply therefore
                    // also yields an ERROR line, possibly with empty text.
                    if (!_success)
                    {
                        writer.WriteLine(string.Format("ERROR: {0}", _errorText));
                    }
                    writer.Flush();
                    writer.Close();
                }
                finally
                {
                    writer.Dispose();
                }
            }
            else
            {
                // With no writer the error from OpenOutputWriter can only go to the console.
                Console.WriteLine(string.Format("ERROR: {0}", _errorText));
            }
        }


		/**---------------------------------------------------------------------------
		/// <summary>	Executes the service described by outputWriter. </summary>
		/// <param name="outputWriter">	The output writer. </param>
		---------------------------------------------------------------------------**/
		private void ExecuteService(TextWriter outputWriter)
        {
            TcpClient client = new TcpClient();
            try
            {
                StreamReader reader = null;
                IAsyncResult asyncResult = client.BeginConnect(_serverUri, _serverPort, null, null);
                // Waiting on the handle bounds only the connect; sending and reading have no
                // timeout here.
                if (asyncResult.AsyncWaitHandle.WaitOne(_timeout))
                {
                    client.EndConnect(asyncResult);
                    // Header layout: byte 0 is the stream type and bytes 1 to 8 are the file
                    // length in BitConverter's machine byte order. The long is copied last and
                    // overwrites byte 1 of the two-byte type value.
                    byte[] header = new byte[9];
                    BitConverter.GetBytes((short)STREAM_TYPE_FILE).CopyTo(header, 0);
                    BitConverter.GetBytes(_inputFileLength).CopyTo(header, 1);
                    // The header is sent before the file contents in a single call, so the service
                    // receives the length ahead of the data.
                    client.Client.SendFile(InputName, header, null, TransmitFileOptions.UseDefaultWorkerThread);
                    reader = new StreamReader(client.GetStream());
                    try
                    {
                        string record = null;
                        // The reply is read as text lines until the service closes its side of the
                        // connection.
                        while ((record = reader.ReadLine()) != null)
                        {
                            outputWriter.WriteLine(record);
                            // Set after the first line so that an IOException raised later counts
                            // as the end of the reply, not a failure.
                            _success = true;
                        }
                    }
                    catch (IOException ex)
                    {
                        if (!_success)
                        {
                            // Only a failure before any reply line is received is raised, to be
                            // turned into the error text by the outer catch.
                            throw new IOException(string.Format("ServicesClientTcp.ExecuteService: {0}", ex.Message));
                        }
                    }
                    finally
                    {
                        reader.Dispose();
                    }
                }
                else
                {
                    // The pending connect is not ended; client.Close below releases the socket.
                    _errorText = string.Format("ServicesClientTcp.ExecuteService: Timed out trying to connect to {0}:{1}", _serverUri, _serverPort);
                }
                client.Close();
            }
            catch (Exception ex)
            {
                // Errors are recorded instead of thrown so that Execute can write them to the
                // output.
                _errorText = string.Format("ServicesClientTcp.ExecuteService: {0}", ex.Message);
                client.Close();
            }
        }

		/**---------------------------------------------------------------------------
		/// <summary>	Opens an output writer. </summary>
		/// <returns>	A TextWriter. </returns>
		---------------------------------------------------------------------------**/
		private TextWriter OpenOutputWriter()
        {
            TextWriter result = null;

            try
            {
                // An empty output name sends the reply to the console.
                if (OutputName != "")
                {
                    // FileMode.Create truncates an existing file. The file is created before
                    // connecting, so a failed request leaves it holding only the ERROR line.
                    result = new StreamWriter(File.Open(OutputName, FileMode.Create,
                            FileAccess.Write, FileShare.None));
                }
                else
                {
                    result = Console.Out;
                }
            }
            catch (Exception ex)
            {
                // A null result tells Execute to report this text on the console.
                _errorText = string.Format("ServicesClientTcp.OpenOutputWriter: {0}", ex.Message);
            }
            return result;
        }


		/**---------------------------------------------------------------------------
		/// <summary>	Gets or sets the timeout. </summary>
		/// <value>	The timeout. </value>
		---------------------------------------------------------------------------**/
		public int Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }
    }

	/**---------------------------------------------------------------------------
	/// <summary>	Services client program driver. </summary>
	---------------------------------------------------------------------------**/
	internal class Program
    {
		/**---------------------------------------------------------------------------
		/// <summary>	M3ServicesCmd program entry point. </summary>
		/// <param name="args">	The arguments. </param>
		---------------------------------------------------------------------------**/
		static void Main(string[] args)
        {
            string arg;

            //  operational parameters
            int methodParamCnt = 0;
            int parmIndex = 0;
            string errorText = "";
            string inputName = "";
            string outputName = "";
            string serverName = "";
            int timeout = 0;

            //  get method parms
            for (parmIndex = 0; parmIndex < args.Length && errorText == ""; parmIndex++)
            {
                arg = args[parmIndex];
                // Each option and its value add to methodParamCnt, so positional slots count only
                // non-option arguments. For "-T 10 host in" the name "host" is at index 2 and maps
                // to slot 0.
                if (!arg.StartsWith("-", StringComparison.Ordinal))
                {
                    switch (parmIndex - methodParamCnt)
                    {
                        case 0:
                            serverName = arg;
                            break;
                        case 1:
                            inputName = arg;
                            break;
                        case 2:
                            outputName = arg;
                            break;
                        default:
                            errorText = string.Format("Unknown positional parameter: {0}", arg);
                            break;
                    }
                }
				else
				{
                    if (arg.ToUpper() == "-T")
                    {
                        if (parmIndex + 1 < args.Length)
                        {
                            // If -T is the last argument, arg stays "-T", fails to parse and
                            // produces the missing-value error.
                            arg = args[parmIndex + 1];
                        }
						//  affirm parameter value is numeric (success returns true, fail returns false)
						if (int.TryParse(arg, out timeout))
                        {
                            // The value is consumed here; together with the increment below, -T
                            // and its value count as two option arguments.
                            parmIndex++;
                            methodParamCnt++;
                        }
						else
						{
							errorText = "Missing timeout value";
						}
					}
					else
					{
						errorText = string.Format("Unknown option: {0}", arg);
					}
					//  accumulate total option parameters
					methodParamCnt++;
				}
            }

            //  valid method execution requires a server name and an input file name
            if (serverName != "" && inputName != "" && errorText == "")
            {
                var client = new ServicesClientTcp(serverName, inputName, outputName);
                // The option is given in seconds and converted to milliseconds. A zero or negative
                // value keeps the 5000 ms default.
                if (timeout > 0) client.Timeout = timeout * 1000;
                client.Execute();
            }
            else
            {
                if (errorText != "")
				{
					Console.WriteLine(string.Format("ERROR: {0}", errorText));
				}
				Console.WriteLine("ERROR: Syntax: M3ServicesCmd <server:port> <input file name> [<output file name>] [-T <timeout secs>]");
			}
        }
    }
}
