using System.IO;
using System.Text;

namespace SelviNex.M3Services
{
    /// <summary>
    /// Base of the request handlers: reads bytes from and writes text to one request stream, and
    /// hands a request to the provider named by its service name.
    /// </summary>
    abstract class RequestHandlerStream
    {
        protected Stream _requestStream;
        private BinaryReader _byteReader;
        private StreamWriter _charWriter;
        private string _responseText = "";

        public RequestHandlerStream(Stream newStream, int readTimeout)
        {
            _requestStream = newStream;
            if (_requestStream.CanTimeout)
            {
                _requestStream.ReadTimeout = readTimeout;
            }
            _byteReader = new BinaryReader(_requestStream);
            _charWriter = new StreamWriter(_requestStream, new UTF8Encoding(false));
        }

        #region Properties

        protected BinaryReader ByteReader { get => _byteReader; }
        protected StreamWriter CharWriter { get => _charWriter; }
        protected bool CanRead { get => _requestStream.CanRead; }
        /// <summary>
        /// Text of the last provider that ran
        /// </summary>
        protected string ResponseText { get => _responseText; }

        #endregion

        #region Methods

        public abstract bool Execute();

        /// <summary>
        /// Runs the provider named serviceName, the provider class name less "Provider"; an
        /// unknown name is an error result.
        /// </summary>
        protected ResultBase ProcessRequest(string serviceName, string requestText)
        {
            Provider provider;
            switch (serviceName)
            {
                case "XmlCreditCard": provider = new ProviderXmlCreditCard(); break;
                case "XmlEmail": provider = new ProviderXmlEmail(); break;
                case "XmlExcel": provider = new ProviderXmlExcel(); break;
                case "XmlExec": provider = new ProviderXmlExec(); break;
                case "XmlFedExAV": provider = new ProviderXmlFedExAV(); break;
                case "XmlFtp": provider = new ProviderXmlFtp(); break;
                default:
                    return new ResultBase { Code = -1, Message = string.Format("Unknown service: {0}", serviceName) };
            }
            ResultBase result = provider.ProcessRequest(requestText);
            _responseText = provider.ResponseText;
            return result;
        }

        #endregion
    }
}
