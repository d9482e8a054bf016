namespace SelviNex.M3Services
{
    /// <summary>
    /// A service that the TCP handler dispatches to by name: it processes the request body and
    /// leaves the text to send back in ResponseText.
    /// </summary>
    abstract class Provider
    {
        private string _responseText = "";

        #region Properties

        /// <summary>
        /// Text sent to the client when the result Code is 0
        /// </summary>
        public string ResponseText { get => _responseText; set => _responseText = value; }

        #endregion

        #region Methods

        public abstract ResultBase ProcessRequest(string reqText);

        #endregion
    }

    /// <summary>
    /// A provider whose response is XML; ResponseXml is the same text as ResponseText.
    /// </summary>
    abstract class ProviderXml : Provider
    {
        #region Properties

        public string ResponseXml { get => ResponseText; set => ResponseText = value; }

        #endregion
    }
}
