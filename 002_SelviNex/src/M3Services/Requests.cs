/*
 * Request types, each mapped by XmlRoot to an element named after the type so XmlSerializer can
 * read and write it. Every value is kept as a string and is left to the consumer to parse. The
 * SQL, TCP and Word types leave unset values null. The email, Excel, exec and FTP types start them
 * as empty strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Web.Script.Serialization;
using SelviNex.M3Utils;

namespace SelviNex.M3Services
{
    [XmlRoot(ElementName = "M3LibRequest")]
    public class M3LibRequest
    {
        /// <summary>
        /// Created with the object, so Arguments is never null.
        /// </summary>
        private List<NVPair> _arguments = new List<NVPair>();
        private string _functionName = string.Empty;

        #region Properties

        /// <summary>
        /// Get-only, so a serializer can only add to the list created at construction;
        /// XmlSerializer fills it one NVPair element at a time.
        /// </summary>
        public List<NVPair> Arguments { get => _arguments;}
        /// <summary>
        /// Starts empty rather than null when the element is absent.
        /// </summary>
        public string FunctionName { get => _functionName; set => _functionName = value; }

        #endregion
    }

    /// <summary>
    /// These auto-properties have no initializer, so an element missing from the XML leaves its
    /// value null.
    /// </summary>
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
    /// Port and buffer size stay text; they are not parsed here.
    /// </summary>
    [XmlRoot(ElementName = "M3TcpRequest")]
    public class M3TcpRequest
    {
        private string _bufferSize;
        private string _portString;
        private string _request;
        private string _urlString;

        #region Properties

        /// <summary>
        /// No default value, so this stays null unless set.
        /// </summary>
        public string BufferSize { get => _bufferSize; set => _bufferSize = value; }

        public string PortString { get => _portString; set => _portString = value; }

        public string Request { get => _request; set => _request = value; }

        public string UrlString { get => _urlString; set => _urlString = value; }

        #endregion
    }

    /// <summary>
    /// Margins and font size are held as text with no unit or range check here.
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

    /// <summary>
    /// Comma-separated To, Cc, Bcc and Attachment lists; Html and Secure are Y or N. Strings start empty, as the provider compares them with "".
    /// </summary>
    [XmlRoot(ElementName = "M3EmailRequest")]
    public class M3EmailRequest
    {
        #region Properties

        /// <summary>
        /// Each value starts as an empty string, so an element missing from the XML leaves ""
        /// instead of null.
        /// </summary>
        public string Attachment { get; set; } = "";
        public string Bcc { get; set; } = "";
        public string Body { get; set; } = "";
        public string Cc { get; set; } = "";
        public string From { get; set; } = "";
        public string Html { get; set; } = "";
        public string Password { get; set; } = "";
        public string Port { get; set; } = "";
        public string Secure { get; set; } = "";
        public string Server { get; set; } = "";
        public string Subject { get; set; } = "";
        public string To { get; set; } = "";
        public string User { get; set; } = "";

        #endregion
    }

    /// <summary>
    /// A tab-separated text file turned into an .xlsx file; ColumnFormat holds one tab-separated format a column.
    /// </summary>
    [XmlRoot(ElementName = "M3ExcelRequest")]
    public class M3ExcelRequest
    {
        #region Properties

        /// <summary>
        /// Example: three columns need three formats separated by two tabs.
        /// </summary>
        public string ColumnFormat { get; set; } = "";
        /// <summary>
        /// A count stored as text; nothing here checks that it is a number.
        /// </summary>
        public string HeaderCount { get; set; } = "";
        public string InputPath { get; set; } = "";
        public string OutputPath { get; set; } = "";
        public string TitleCount { get; set; } = "";

        #endregion
    }

    /// <summary>
    /// A program to run and its arguments.
    /// </summary>
    [XmlRoot(ElementName = "M3ExecRequest")]
    public class M3ExecRequest
    {
        #region Properties

        /// <summary>
        /// An empty string when the element is absent.
        /// </summary>
        public string Arguments { get; set; } = "";
        public string FileName { get; set; } = "";
        public string Verb { get; set; } = "";

        #endregion
    }

    /// <summary>
    /// One FTP or SFTP method; paths and commands are |-separated lists.
    /// </summary>
    [XmlRoot(ElementName = "M3FtpRequest")]
    public class M3FtpRequest
    {
        #region Properties

        /// <summary>
        /// Like every value here this is a string; nothing in this class limits it to Y or N.
        /// </summary>
        public string AcceptCertificate { get; set; } = "";
        public string Command { get; set; } = "";
        public string HostName { get; set; } = "";
        public string LocalPath { get; set; } = "";
        public string Method { get; set; } = "";
        public string Password { get; set; } = "";
        public string PortNumber { get; set; } = "";
        public string PrivateKeyPassPhrase { get; set; } = "";
        public string RemotePath { get; set; } = "";
        /// <summary>
        /// Starts as an empty string, not null, like every other value in this class.
        /// </summary>
        public string Secure { get; set; } = "";
        public string SshFingerprint { get; set; } = "";
        public string SshPrivateKeyPath { get; set; } = "";
        public string TlsFingerprint { get; set; } = "";
        public string UserName { get; set; } = "";

        #endregion
    }
}
