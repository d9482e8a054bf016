/*
 * Sends card transactions to the CyberSource gateway through the nsoftware InPay components,
 * building a fresh component on every call so no gateway state carries from one request to the
 * next. GatewayBase.DoTransaction picks one of these overrides from the request's Method. Each
 * override copies the URL, merchant login, password and invoice number from M3CreditCardRequest
 * onto the component, runs one gateway operation and maps the gateway response into an
 * M3CreditCardResponse. Sale, Preauth and Credit charge either a stored profile named by CardId or
 * the raw card and cardholder details. Any exception is returned as a non-approved response rather
 * than thrown.
 */
namespace SelviNex.M3ServicesLib.M3CreditCard
{
    using nsoftware.InPay;

    /// <summary>
    /// Has no fields: every override builds its own Icharge or Recurringbilling, so an instance
    /// keeps nothing between calls.
    /// </summary>
    internal class GatewayAgg : GatewayBase
    {        
        #region Constructors

        public GatewayAgg(): base()
		{
		}

        #endregion

        #region Methods

        /// <summary>
        /// Sends a credit for TransactionAmount to the card or stored profile through
        /// Icharge.Credit; unlike Postauth and Reversal it reads no earlier TransactionId, so its
        /// setup matches Sale.
        /// </summary>
        protected override M3CreditCardResponse Credit(M3CreditCardRequest m3Req)
        {
            // Starts with null strings and Approved false; fields stay that way unless the gateway
            // mapping or the catch block sets them.
            M3CreditCardResponse m3res = new M3CreditCardResponse();
            Icharge icharge = new Icharge();

            //allows TLS 1.0, 1.1 and 1.2 protocols
            icharge.Config("SSLEnabledProtocols=4032");

            // The gateway is fixed to CyberSource here, whatever the request's GatewayProvider
            // holds.
            icharge.Gateway = IchargeGateways.gwCyberSource;

            icharge.GatewayURL = m3Req.Url;
            icharge.MerchantLogin = m3Req.MerchantId;
            icharge.MerchantPassword = m3Req.Password;
            icharge.InvoiceNumber = m3Req.ReferenceDoc;
            // The amount is handed over as the same string the caller supplied, with no parsing or
            // rounding, so a value such as "12.50" must already be in the form the gateway
            // expects.
            icharge.TransactionAmount = m3Req.TransactionAmount;

            // Only the ship-to postal code is sent as shipping information.
            icharge.ShippingInfo.Zip = m3Req.ShipToZip;

            string tokenData = m3Req.CardId;
            // A non-empty CardId such as "ABC123" becomes the config setting
            // "CyberSourceProfileID=ABC123" and no card or customer is attached; an empty CardId,
            // the request's default, takes the else branch. A null CardId also differs from "" and
            // takes the profile branch, formatting as "CyberSourceProfileID=".
            if (tokenData != "")
            {
                tokenData = string.Format("CyberSourceProfileID={0}", tokenData);
                icharge.Config(tokenData);
            }
            else
            {
                // Raw-card path: cardholder details and card data are copied field by field;
                // ExpirationMonth and ExpirationYear are 0 if the caller never set them.
                EPCustomer customer = new EPCustomer();
                customer.FirstName = m3Req.CardholderFirstName;
                customer.LastName = m3Req.CardholderLastName;
                customer.FullName = m3Req.CardholderName;
                customer.Email = m3Req.CardholderEmail;
                customer.Phone = m3Req.CardholderPhone;
                customer.Address = m3Req.CardholderAddress;
                customer.City = m3Req.CardholderCity;
                customer.State = m3Req.CardholderState;
                customer.Zip = m3Req.CardholderZip;
                customer.Country = m3Req.CardholderCountry;
                icharge.Customer = customer;

                EPCard card = new EPCard();
                card.Number = m3Req.CardNumber;
                card.ExpMonth = m3Req.ExpirationMonth;
                card.ExpYear = m3Req.ExpirationYear;
                card.CVVData = m3Req.Cvv;
                icharge.Card = card;
            }

            // The try covers the gateway call and the mapping, so an exception from either ends in
            // the catch block with a partly filled response discarded in favour of the failure
            // fields.
            try
            {
                icharge.Credit();
                // Response is read only after Credit returns, and every mapped field comes from
                // this one gateway reply.
                EPResponse response = icharge.Response;
                m3res.ApprovalCode = response.ApprovalCode;
                m3res.Approved = response.Approved;
                m3res.ApprovedAmount = response.ApprovedAmount;
                m3res.AVSResult = response.AVSResult;
                m3res.Code = response.Code;
                m3res.CVVResult = response.CVVResult;
                m3res.Data = response.Data;
                m3res.ErrorCode = response.ErrorCode;
                m3res.ErrorText = response.ErrorText;
                m3res.InvoiceNumber = response.InvoiceNumber;
                m3res.ProcessorCode = response.ProcessorCode;
                m3res.Text = response.Text;
                m3res.TransactionId = response.TransactionId;
            }
            catch (System.Exception ex)
            {
                // Only Approved and ErrorText are set on failure, with the exception message
                // appended after the fixed text; Code, TransactionId and the other fields stay
                // null.
                m3res.Approved = false;
                m3res.ErrorText = string.Format("The credit card transaction failed due to a system problem.  {0}", ex.Message);
            }

            return m3res;
        }

        /// <summary>
        /// Authorizes TransactionAmount without capturing it, using the same profile-or-card
        /// selection as Sale. The TransactionId returned here is what Postauth later expects in the
        /// request's TransactionId.
        /// </summary>
        protected override M3CreditCardResponse Preauth(M3CreditCardRequest m3Req)
        {
            M3CreditCardResponse m3res = new M3CreditCardResponse();
            Icharge icharge = new Icharge();

            //allows TLS 1.0, 1.1 and 1.2 protocols
            icharge.Config("SSLEnabledProtocols=4032");

            icharge.Gateway = IchargeGateways.gwCyberSource;

            icharge.GatewayURL = m3Req.Url;
            icharge.MerchantLogin = m3Req.MerchantId;
            icharge.MerchantPassword = m3Req.Password;
            icharge.InvoiceNumber = m3Req.ReferenceDoc;
            icharge.TransactionAmount = m3Req.TransactionAmount;

            icharge.ShippingInfo.Zip = m3Req.ShipToZip;

            string tokenData = m3Req.CardId;
            if (tokenData != "")
            {
                tokenData = string.Format("CyberSourceProfileID={0}", tokenData);
                icharge.Config(tokenData);
            }
            else
            {
                EPCustomer customer = new EPCustomer();
                customer.FirstName = m3Req.CardholderFirstName;
                customer.LastName = m3Req.CardholderLastName;
                customer.FullName = m3Req.CardholderName;
                customer.Email = m3Req.CardholderEmail;
                customer.Phone = m3Req.CardholderPhone;
                customer.Address = m3Req.CardholderAddress;
                customer.City = m3Req.CardholderCity;
                customer.State = m3Req.CardholderState;
                customer.Zip = m3Req.CardholderZip;
                customer.Country = m3Req.CardholderCountry;
                icharge.Customer = customer;

                EPCard card = new EPCard();
                card.Number = m3Req.CardNumber;
                card.ExpMonth = m3Req.ExpirationMonth;
                card.ExpYear = m3Req.ExpirationYear;
                card.CVVData = m3Req.Cvv;
                icharge.Card = card;
            }

            try
            {
                // AuthOnly is the only step that differs from Sale; the response mapping is
                // identical.
                icharge.AuthOnly();
                EPResponse response = icharge.Response;
                m3res.ApprovalCode = response.ApprovalCode;
                m3res.Approved = response.Approved;
                m3res.ApprovedAmount = response.ApprovedAmount;
                m3res.AVSResult = response.AVSResult;
                m3res.Code = response.Code;
                m3res.CVVResult = response.CVVResult;
                m3res.Data = response.Data;
                m3res.ErrorCode = response.ErrorCode;
                m3res.ErrorText = response.ErrorText;
                m3res.InvoiceNumber = response.InvoiceNumber;
                m3res.ProcessorCode = response.ProcessorCode;
                m3res.Text = response.Text;
                m3res.TransactionId = response.TransactionId;
            }
            catch (System.Exception ex)
            {
                m3res.Approved = false;
                m3res.ErrorText = string.Format("The credit card transaction failed due to a system problem.  {0}", ex.Message);
            }

            return m3res;
        }

        /// <summary>
        /// Captures an earlier authorization. No card, customer, profile or ship-to data is set,
        /// because the gateway is given the earlier TransactionId instead.
        /// </summary>
        protected override M3CreditCardResponse Postauth(M3CreditCardRequest m3Req)
        {
            M3CreditCardResponse m3res = new M3CreditCardResponse();
            Icharge icharge = new Icharge();

            //allows TLS 1.0, 1.1 and 1.2 protocols
            icharge.Config("SSLEnabledProtocols=4032");

            icharge.Gateway = IchargeGateways.gwCyberSource;

            icharge.GatewayURL = m3Req.Url;
            icharge.MerchantLogin = m3Req.MerchantId;
            icharge.MerchantPassword = m3Req.Password;
            icharge.InvoiceNumber = m3Req.ReferenceDoc;

            try
            {
                // The amount goes in as an argument to Capture rather than through the
                // TransactionAmount property, together with the request's TransactionId.
                icharge.Capture(m3Req.TransactionId, m3Req.TransactionAmount);
                EPResponse response = icharge.Response;
                m3res.ApprovalCode = response.ApprovalCode;
                m3res.Approved = response.Approved;
                m3res.ApprovedAmount = response.ApprovedAmount;
                m3res.AVSResult = response.AVSResult;
                m3res.Code = response.Code;
                m3res.CVVResult = response.CVVResult;
                m3res.Data = response.Data;
                m3res.ErrorCode = response.ErrorCode;
                m3res.ErrorText = response.ErrorText;
                m3res.InvoiceNumber = response.InvoiceNumber;
                m3res.ProcessorCode = response.ProcessorCode;
                m3res.Text = response.Text;
                m3res.TransactionId = response.TransactionId;
            }
            catch (System.Exception ex)
            {
                m3res.Approved = false;
                m3res.ErrorText = string.Format("The credit card transaction failed due to a system problem.  {0}", ex.Message);
            }

            return m3res;
        }

        /// <summary>
        /// Voids an earlier transaction named by the request's TransactionId; no amount, card or
        /// profile data is sent.
        /// </summary>
        protected override M3CreditCardResponse Reversal(M3CreditCardRequest m3Req)
        {
            M3CreditCardResponse m3res = new M3CreditCardResponse();
            Icharge icharge = new Icharge();

            //allows TLS 1.0, 1.1 and 1.2 protocols
            icharge.Config("SSLEnabledProtocols=4032");

            icharge.Gateway = IchargeGateways.gwCyberSource;

            icharge.GatewayURL = m3Req.Url;
            icharge.MerchantLogin = m3Req.MerchantId;
            icharge.MerchantPassword = m3Req.Password;
            icharge.InvoiceNumber = m3Req.ReferenceDoc;

            try
            {
                //Reversal is a void
                icharge.VoidTransaction(m3Req.TransactionId);
                EPResponse response = icharge.Response;
                m3res.ApprovalCode = response.ApprovalCode;
                m3res.Approved = response.Approved;
                m3res.ApprovedAmount = response.ApprovedAmount;
                m3res.AVSResult = response.AVSResult;
                m3res.Code = response.Code;
                m3res.CVVResult = response.CVVResult;
                m3res.Data = response.Data;
                m3res.ErrorCode = response.ErrorCode;
                m3res.ErrorText = response.ErrorText;
                m3res.InvoiceNumber = response.InvoiceNumber;
                m3res.ProcessorCode = response.ProcessorCode;
                m3res.Text = response.Text;
                m3res.TransactionId = response.TransactionId;
            }
            catch (System.Exception ex)
            {
                m3res.Approved = false;
                m3res.ErrorText = string.Format("The credit card transaction failed due to a system problem.  {0}", ex.Message);
            }

            return m3res;
        }

        /// <summary>
        /// Authorizes and captures TransactionAmount in a single call, against the stored profile
        /// when CardId is non-empty and the raw card otherwise.
        /// </summary>
        protected override M3CreditCardResponse Sale(M3CreditCardRequest m3Req)
        {
            M3CreditCardResponse m3res = new M3CreditCardResponse();
            Icharge icharge = new Icharge();

            //allows TLS 1.0, 1.1 and 1.2 protocols
            icharge.Config("SSLEnabledProtocols=4032");

            icharge.Gateway = IchargeGateways.gwCyberSource;

            icharge.GatewayURL = m3Req.Url;
            icharge.MerchantLogin = m3Req.MerchantId;
            icharge.MerchantPassword = m3Req.Password;
            icharge.InvoiceNumber = m3Req.ReferenceDoc;
            icharge.TransactionAmount = m3Req.TransactionAmount;

            icharge.ShippingInfo.Zip = m3Req.ShipToZip;

            string tokenData = m3Req.CardId;
            if (tokenData != "")
            {
                tokenData = string.Format("CyberSourceProfileID={0}", tokenData);
                icharge.Config(tokenData);
            }
            else
            {
                EPCustomer customer = new EPCustomer();
                customer.FirstName = m3Req.CardholderFirstName;
                customer.LastName = m3Req.CardholderLastName;
                customer.FullName = m3Req.CardholderName;
                customer.Email = m3Req.CardholderEmail;
                customer.Phone = m3Req.CardholderPhone;
                customer.Address = m3Req.CardholderAddress;
                customer.City = m3Req.CardholderCity;
                customer.State = m3Req.CardholderState;
                customer.Zip = m3Req.CardholderZip;
                customer.Country = m3Req.CardholderCountry;
                icharge.Customer = customer;

                EPCard card = new EPCard();
                card.Number = m3Req.CardNumber;
                card.ExpMonth = m3Req.ExpirationMonth;
                card.ExpYear = m3Req.ExpirationYear;
                card.CVVData = m3Req.Cvv;
                icharge.Card = card;
            }

            try
            {
                // Sale is the only step that differs from Preauth; everything before and after is
                // shared setup and mapping.
                icharge.Sale();
                EPResponse response = icharge.Response;
                m3res.ApprovalCode = response.ApprovalCode;
                m3res.Approved = response.Approved;
                m3res.ApprovedAmount = response.ApprovedAmount;
                m3res.AVSResult = response.AVSResult;
                m3res.Code = response.Code;
                m3res.CVVResult = response.CVVResult;
                m3res.Data = response.Data;
                m3res.ErrorCode = response.ErrorCode;
                m3res.ErrorText = response.ErrorText;
                m3res.InvoiceNumber = response.InvoiceNumber;
                m3res.ProcessorCode = response.ProcessorCode;
                m3res.Text = response.Text;
                m3res.TransactionId = response.TransactionId;
            }
            catch (System.Exception ex)
            {
                m3res.Approved = false;
                m3res.ErrorText = string.Format("The credit card transaction failed due to a system problem.  {0}", ex.Message);
            }

            return m3res;
        }

        /// <summary>
        /// Creates a CyberSource subscription from the raw card and cardholder data, always
        /// ignoring any CardId in the request. The subscription id comes back in CardId, the same
        /// property the charge methods read to choose the profile path.
        /// </summary>
        protected override M3CreditCardResponse StoreCard(M3CreditCardRequest m3Req)
        {
            M3CreditCardResponse m3res = new M3CreditCardResponse();

            // Uses Recurringbilling instead of Icharge and fills its own Customer and Card objects
            // directly rather than building new EP objects.
            Recurringbilling tokenizer = new Recurringbilling();

            tokenizer.Gateway = RecurringbillingGateways.gwCyberSource;

            tokenizer.GatewayURL = m3Req.Url;
            tokenizer.MerchantLogin = m3Req.MerchantId;
            tokenizer.MerchantPassword = m3Req.Password;
            tokenizer.InvoiceNumber = m3Req.ReferenceDoc;
            tokenizer.ShippingInfo.Zip = m3Req.ShipToZip;
            tokenizer.Customer.FirstName = m3Req.CardholderFirstName;
            tokenizer.Customer.LastName = m3Req.CardholderLastName;
            tokenizer.Customer.FullName = m3Req.CardholderName;
            tokenizer.Customer.Email = m3Req.CardholderEmail;
            tokenizer.Customer.Phone = m3Req.CardholderPhone;
            tokenizer.Customer.Address = m3Req.CardholderAddress;
            tokenizer.Customer.City = m3Req.CardholderCity;
            tokenizer.Customer.State = m3Req.CardholderState;
            tokenizer.Customer.Zip = m3Req.CardholderZip;
            tokenizer.Customer.Country = m3Req.CardholderCountry;
            tokenizer.Card.Number = m3Req.CardNumber;
            tokenizer.Card.ExpMonth = m3Req.ExpirationMonth;
            tokenizer.Card.ExpYear = m3Req.ExpirationYear;
            tokenizer.Card.CVVData = m3Req.Cvv;
            // Sets the subscription's frequency field to on-demand rather than a recurring
            // schedule.
            tokenizer.AddSpecialField("recurringSubscriptionInfo_frequency", "on-demand");

            try
            {
                tokenizer.CreateSubscription();
                m3res.ApprovalCode = tokenizer.Response.ApprovalCode;
                m3res.Approved = tokenizer.Response.Approved;
                m3res.AVSResult = tokenizer.Response.AVSResult;
                m3res.Code = tokenizer.Response.Code;
                m3res.CVVResult = tokenizer.Response.CVVResult;
                m3res.Data = tokenizer.Response.Data;
                m3res.ErrorCode = tokenizer.Response.ErrorCode;
                m3res.ErrorText = tokenizer.Response.ErrorText;
                m3res.InvoiceNumber = tokenizer.Response.InvoiceNumber;
                m3res.ProcessorCode = tokenizer.Response.ProcessorCode;
                m3res.Text = tokenizer.Response.Text;
                m3res.TransactionId = tokenizer.Response.TransactionId;
                // SubscriptionId is the token handed back to the caller; ApprovedAmount is not
                // copied here, so it stays null on this path.
                m3res.CardId = tokenizer.Response.SubscriptionId;
            }
            catch (System.Exception ex)
            {
                m3res.Approved = false;
                // The failure message names token creation rather than a transaction, so callers
                // can tell the two failure kinds apart by text.
                m3res.ErrorText = string.Format("A credit card token could not be obtained due to a system problem.  {0}", ex.Message);
            }

            return m3res;
        }

        #endregion             
    }
}
