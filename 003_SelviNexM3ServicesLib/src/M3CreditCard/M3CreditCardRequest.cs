/*
 * Holds everything a gateway call may need: merchant credentials and URL, the operation name in
 * Method, card or stored-profile data, cardholder and shipping details, the amount and an earlier
 * transaction id. String fields start as "" and integers as 0, so a property is null only when a
 * caller assigns null. Method picks the operation in GatewayBase.DoTransaction, and CardId decides
 * whether GatewayAgg charges a stored profile or the raw card.
 */
namespace SelviNex.M3ServicesLib.M3CreditCard
{
	/// <summary>
	/// This object captures information to be posted to clearing houses
	/// </summary>
	public class M3CreditCardRequest
	{
        #region Private Members

        /// <summary>
        /// Properties are plain get/set wrappers over these fields with no validation or trimming,
        /// so whatever a caller stores is what GatewayAgg sends.
        /// </summary>
        private string _gatewayProvider = "";
        private string _merchantId = "";
        /// <summary>
        /// Sent as the gateway merchant password alongside MerchantId.
        /// </summary>
        private string _password = "";
        /// <summary>
        /// Sent to the component as the gateway URL on every operation, including StoreCard.
        /// </summary>
        private string _url = "";
        private string _testMode = "";
        /// <summary>
        /// Must be one of CREDIT, PREAUTH, POSTAUTH, REVERSAL, SALE or STORE.CARD, exactly as
        /// written; anything else, including this empty default, returns Code "999".
        /// </summary>
        private string _method = "";

        private string _track1 = "";
        /// <summary>
        /// Read only on the raw-card path of Sale, Preauth and Credit, and always by StoreCard.
        /// </summary>
        private string _cardNumber = "";
        /// <summary>
        /// An empty value here means no stored profile, so the raw card fields are used; StoreCard
        /// returns the value for this in the response's CardId.
        /// </summary>
        private string _cardId = "";
        /// <summary>
        /// Both expiry parts are integers and default to 0, which is what the gateway receives if a
        /// caller forgets to set them.
        /// </summary>
        private int _expirationMonth = 0;
        private int _expirationYear = 0;
        private string _cvv = "";

        private string _cardholderFirstName = "";
        private string _cardholderLastName = "";
        private string _cardholderName = "";
        private string _cardholderEmail = "";
        private string _cardholderPhone = "";
        private string _cardholderAddress = "";
        private string _cardholderCity = "";
        private string _cardholderState = "";
        private string _cardholderZip = "";
        private string _cardholderCountry = "";
        /// <summary>
        /// The only shipping detail sent, on Sale, Preauth, Credit and StoreCard.
        /// </summary>
        private string _shipToZip = "";
        /// <summary>
        /// Kept as text and forwarded without conversion, as TransactionAmount on charges and as
        /// the Capture amount on Postauth.
        /// </summary>
        private string _transactionAmount = "";
        private string _taxAmount = "";
        private string _currency = "";
        private string _operator = "";
        /// <summary>
        /// Sent as the invoice number on every operation.
        /// </summary>
        private string _referenceDoc = "";
        /// <summary>
        /// Identifies the earlier gateway transaction for Postauth and Reversal; the charge methods
        /// do not read it.
        /// </summary>
        private string _transactionId = "";

        #endregion

        #region Properties

        public string GatewayProvider
        {
            get { return this._gatewayProvider; }
            set { this._gatewayProvider = value; }
        }

        public string MerchantId
        {
            get { return this._merchantId; }
            set { this._merchantId = value; }
        }

        public string Password
        {
            get { return this._password; }
            set { this._password = value; }
        }

        public string Url
        {
            get { return this._url; }
            set { this._url = value; }
        }

        public string TestMode
        {
            get { return this._testMode; }
            set { this._testMode = value; }
        }

        public string Method
        {
            get { return this._method; }
            set { this._method = value; }
        }

        public string Track1
        {
            get { return this._track1; }
            set { this._track1 = value; }
        }

        public string CardNumber
        {
            get { return this._cardNumber; }
            set { this._cardNumber = value; }
        }

        public string CardId
        {
            get { return this._cardId; }
            set { this._cardId = value; }
        }

        public int ExpirationMonth
        {
            get { return this._expirationMonth; }
            set { this._expirationMonth = value; }
        }

        public int ExpirationYear
        {
            get { return this._expirationYear; }
            set { this._expirationYear = value; }
        }

        public string Cvv
        {
            get { return this._cvv; }
            set { this._cvv = value; }
        }

        public string CardholderFirstName
        {
            get { return this._cardholderFirstName; }
            set { this._cardholderFirstName = value; }
        }

        public string CardholderLastName
        {
            get { return this._cardholderLastName; }
            set { this._cardholderLastName = value; }
        }

        public string CardholderName
        {
            get { return this._cardholderName; }
            set { this._cardholderName = value; }
        }

        public string CardholderEmail
        {
            get { return this._cardholderEmail; }
            set { this._cardholderEmail = value; }
        }

        public string CardholderPhone
        {
            get { return this._cardholderPhone; }
            set { this._cardholderPhone = value; }
        }

        public string CardholderAddress
        {
            get { return this._cardholderAddress; }
            set { this._cardholderAddress = value; }
        }

        public string CardholderCity
        {
            get { return this._cardholderCity; }
            set { this._cardholderCity = value; }
        }

        public string CardholderState
        {
            get { return this._cardholderState; }
            set { this._cardholderState = value; }
        }

        public string CardholderZip
        {
            get { return this._cardholderZip; }
            set { this._cardholderZip = value; }
        }

        public string CardholderCountry
        {
            get { return this._cardholderCountry; }
            set { this._cardholderCountry = value; }
        }

        public string ShipToZip
        {
            get { return this._shipToZip; }
            set { this._shipToZip = value; }
        }

        public string TransactionAmount
        {
            get { return this._transactionAmount; }
            set { this._transactionAmount = value; }
        }

        public string Currency
        {
            get { return this._currency; }
            set { this._currency = value; }
        }

        public string Operator
        {
            get { return this._operator; }
            set { this._operator = value; }
        }

        public string ReferenceDoc
        {
            get { return this._referenceDoc; }
            set { this._referenceDoc = value; }
        }

        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }

        public string TaxAmount
        {
            get { return this._taxAmount; }
            set { this._taxAmount = value; }
        }

        #endregion
    }
}
