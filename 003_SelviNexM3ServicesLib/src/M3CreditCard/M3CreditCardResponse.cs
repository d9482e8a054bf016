/*
 * Carries the result of one gateway call back to the caller, with the gateway reply copied field
 * by field by GatewayAgg. Fields have no initial values, so strings are null and Approved is false
 * until set. On an exception only Approved and ErrorText are filled; an unknown Method fills only
 * Code with "999".
 */
namespace SelviNex.M3ServicesLib.M3CreditCard
{
    public class M3CreditCardResponse
    {
        #region Private Members

        private string _approvalCode;
        /// <summary>
        /// Defaults to false, so an unknown Method or a failed call reads as not approved without
        /// any explicit assignment.
        /// </summary>
        private bool _approved;
        /// <summary>
        /// Copied from the gateway on charges, captures, voids and credits, but never set by
        /// StoreCard.
        /// </summary>
        private string _approvedAmount;
        private string _AVSResult;
        /// <summary>
        /// Holds the gateway's response code, or "999" when GatewayBase did not recognise the
        /// request's Method.
        /// </summary>
        private string _code;
        private string _cvvResult;
        private string _data;
        private string _errorCode;
        /// <summary>
        /// On an exception this holds a fixed sentence followed by the exception message instead of
        /// gateway text.
        /// </summary>
        private string _errorText;
        private string _invoiceNumber;
        private string _processorCode;
        private string _Text;
        /// <summary>
        /// A Preauth result's id here is the value Postauth and Reversal expect in the request's
        /// TransactionId.
        /// </summary>
        private string _transactionId;
        /// <summary>
        /// Set only by StoreCard, from the new subscription id; null after every other operation.
        /// </summary>
        private string _cardId;

        #endregion

        #region Properties

        public string ApprovalCode
        {
            get { return this._approvalCode; }
            set { this._approvalCode = value; }
        }

        public bool Approved
        {
            get { return this._approved; }
            set { this._approved = value; }
        }

        public string ApprovedAmount
        {
            get { return this._approvedAmount; }
            set { this._approvedAmount = value; }
        }

        public string AVSResult
        {
            get { return this._AVSResult; }
            set { this._AVSResult = value; }
        }

        public string CardId
        {
            get { return this._cardId; }
            set { this._cardId = value; }
        }       

        public string Code
        {
            get { return this._code; }
            set { this._code = value; }
        }

        public string CVVResult
        {
            get { return this._cvvResult; }
            set { this._cvvResult = value; }
        }

        public string Data
        {
            get { return this._data; }
            set { this._data = value; }
        }

        public string ErrorCode
        {
            get { return this._errorCode; }
            set { this._errorCode = value; }
        }

        public string ErrorText
        {
            get { return this._errorText; }
            set { this._errorText = value; }
        }

        public string InvoiceNumber
        {
            get { return this._invoiceNumber; }
            set { this._invoiceNumber = value; }
        }

        public string ProcessorCode
        {
            get { return this._processorCode; }
            set { this._processorCode = value; }
        }

        public string Text
        {
            get { return this._Text; }
            set { this._Text = value; }
        }

        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }

        #endregion
    }
}
