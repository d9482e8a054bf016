// Stand-in for the nsoftware.InPay payment gateway client (a billing service, not rebuilt here).
// It holds only the members GatewayAgg calls. No gateway is contacted: every transaction answers
// NOT APPROVED, with the response fields taken from the request. Only a test's own call of
// ApproveForTest may make it approve.
using System.Collections.Generic;

namespace nsoftware.InPay
{
    /// <summary>
    /// All transactions share one static approval flag, so a value set through ApproveForTest
    /// reaches every client instance in the process until it is set back.
    /// </summary>
    public enum IchargeGateways { gwNoGateway = 0, gwCyberSource = 1 }

    public enum RecurringbillingGateways { gwNoGateway = 0, gwCyberSource = 1 }

    public class EPCustomer
    {
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string FullName { get; set; } = "";
        public string Email { get; set; } = "";
        public string Phone { get; set; } = "";
        public string Address { get; set; } = "";
        public string City { get; set; } = "";
        public string State { get; set; } = "";
        public string Zip { get; set; } = "";
        public string Country { get; set; } = "";
    }

    public class EPCard
    {
        public string Number { get; set; } = "";
        public int ExpMonth { get; set; }
        public int ExpYear { get; set; }
        public string CVVData { get; set; } = "";
    }

    public class EPShippingInfo
    {
        public string Zip { get; set; } = "";
    }

    public class EPResponse
    {
        public string ApprovalCode { get; set; } = "";
        public bool Approved { get; set; }
        public string ApprovedAmount { get; set; } = "";
        public string AVSResult { get; set; } = "";
        public string Code { get; set; } = "";
        public string CVVResult { get; set; } = "";
        public string Data { get; set; } = "";
        public string ErrorCode { get; set; } = "";
        public string ErrorText { get; set; } = "";
        public string InvoiceNumber { get; set; } = "";
        public string ProcessorCode { get; set; } = "";
        public string Text { get; set; } = "";
        public string TransactionId { get; set; } = "";
        public string SubscriptionId { get; set; } = "";
    }

    /// <summary>Shared state and the answer of every transaction.</summary>
    public abstract class GatewayClient
    {
        private static bool _approveForTest;
        private readonly Dictionary<string, string> _config = new Dictionary<string, string>();

        /// <summary>Makes later transactions approve; for a test's own call only.</summary>
        public static void ApproveForTest(bool approve)
        {
            _approveForTest = approve;
        }

        public string GatewayURL { get; set; } = "";
        public string MerchantLogin { get; set; } = "";
        public string MerchantPassword { get; set; } = "";
        public string InvoiceNumber { get; set; } = "";
        public EPShippingInfo ShippingInfo { get; } = new EPShippingInfo();
        public EPCustomer Customer { get; set; } = new EPCustomer();
        public EPCard Card { get; set; } = new EPCard();
        public EPResponse Response { get; private set; } = new EPResponse();

        /// <summary>Sets a "name=value" setting and returns its value; "name" alone reads it.</summary>
        public string Config(string configurationString)
        {
            int pos = configurationString.IndexOf('=');
            if (pos < 0)
            {
                string value;
                return _config.TryGetValue(configurationString, out value) ? value : "";
            }
            _config[configurationString.Substring(0, pos)] = configurationString.Substring(pos + 1);
            return configurationString.Substring(pos + 1);
        }

        protected void Answer(string transaction, string amount, string transactionId)
        {
            // Unlike the real component, which sends the request to the chosen gateway and reads
            // its reply, this stub ignores Gateway, GatewayURL, merchant login, Customer and Card
            // when it answers.
            bool approved = _approveForTest;
            Response = new EPResponse
            {
                Approved = approved,
                Code = approved ? "APPROVED" : "DECLINED",
                ApprovalCode = approved ? "STANDIN" : "",
                ApprovedAmount = approved ? amount : "0.00",
                InvoiceNumber = InvoiceNumber,
                TransactionId = transactionId,
                Text = string.Format("{0} {1} by the stand-in gateway", transaction, approved ? "approved" : "not approved"),
                ErrorCode = approved ? "" : "DECLINED",
                ErrorText = approved ? "" : "No payment gateway is available to this build.",
            };
        }
    }

    public class Icharge : GatewayClient
    {
        public IchargeGateways Gateway { get; set; }
        public string TransactionAmount { get; set; } = "";

        public void AuthOnly() { Answer("AuthOnly", TransactionAmount, ""); }
        public void Capture(string transactionId, string captureAmount) { Answer("Capture", captureAmount, transactionId); }
        public void Credit() { Answer("Credit", TransactionAmount, ""); }
        public void Sale() { Answer("Sale", TransactionAmount, ""); }
        public void VoidTransaction(string transactionId) { Answer("VoidTransaction", "", transactionId); }
    }

    public class Recurringbilling : GatewayClient
    {
        private readonly Dictionary<string, string> _specialFields = new Dictionary<string, string>();

        public RecurringbillingGateways Gateway { get; set; }

        /// <summary>
        /// Special fields are only stored here; the real component sends them to the gateway with
        /// the subscription request.
        /// </summary>
        public void AddSpecialField(string name, string value) { _specialFields[name] = value; }

        public void CreateSubscription() { Answer("CreateSubscription", "", ""); }
    }
}
