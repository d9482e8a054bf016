using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Web.Script.Serialization;
using SelviNex.M3Utils;

namespace SelviNex.M3Services
{
    /// <summary>
    /// Request shapes for the services, bound by element name for XML serialisation.
    /// </summary>
    [XmlRoot(ElementName = "M3LibRequest")]
    public class M3LibRequest
    {
        private List<NVPair> _arguments = new List<NVPair>();
        private string _functionName = string.Empty;

        #region Properties

        /// <summary>
        /// There is no setter, so XmlSerializer fills the existing list in place, and it is never
        /// null.
        /// </summary>
        public List<NVPair> Arguments { get => _arguments;}
        public string FunctionName { get => _functionName; set => _functionName = value; }

        #endregion
    }

    [XmlRoot(ElementName = "M3SqlRequest")]
    public class M3SqlRequest
    {
        #region Properties

        public string DatabaseType { get; set; }
        public string Connection { get; set; }
        public string Commands { get; set; }
        public string ReturnResult { get; set; }

        #endregion
    }

    /// <summary>
    /// All fields are strings, including the port and buffer size, so callers must parse and
    /// validate them.
    /// </summary>
    [XmlRoot(ElementName = "M3TcpRequest")]
    public class M3TcpRequest
    {
        private string _bufferSize;
        private string _portString;
        private string _request;
        private string _urlString;

        #region Properties

        public string BufferSize { get => _bufferSize; set => _bufferSize = value; }

        public string PortString { get => _portString; set => _portString = value; }

        public string Request { get => _request; set => _request = value; }

        public string UrlString { get => _urlString; set => _urlString = value; }

        #endregion
    }

    /// <summary>
    /// Margins and font size are also strings, converted by whichever service consumes them.
    /// </summary>
    [XmlRoot(ElementName = "M3WordRequest")]
    public class M3WordRequest
    {
        #region Properties

        public string BottomMargin { get; set; }
        public string FontName { get; set; }
        public string FontSize { get; set; }
        public string InputPath { get; set; }
        public string LeftMargin { get; set; }
        public string OutputPath { get; set; }
        public string RightMargin { get; set; }
        public string TopMargin { get; set; }

        #endregion
    }
}
