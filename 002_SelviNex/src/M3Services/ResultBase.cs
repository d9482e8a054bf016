namespace SelviNex.M3Services
{
    /// <summary>
    /// Outcome of a dispatched service call: Code 0 is success, anything else is an error reported
    /// to the client together with Message.
    /// </summary>
    public class ResultBase
    {
        private int _code;
        private string _message = "";

        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// Response result code - valid 0 to indicate success
        /// </summary>
        public int Code { get => _code; set => _code = value; }
        /// <summary>
        /// Result message, does not usually contain display content
        /// </summary>
        public string Message { get => _message; set => _message = value; }

        #endregion

        #region Methods

        #endregion

        #region Data
        #endregion

        #region Private methods
        #endregion
    }

    /// <summary>
    /// Adds Content, which the TCP handler sends after the error line and appends to the logged
    /// message when it is not empty.
    /// </summary>
    public class ResultVersion1 : ResultBase
    {
        private string _content;

        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// Content of the result, usually for display to the clients
        /// </summary>
        public string Content { get => _content; set => _content = value; }

        #endregion

        #region Methods

        #endregion

        #region Data
        #endregion

        #region Private methods
        #endregion
    }
}
