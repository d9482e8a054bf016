/*
 * Dispatches a credit card request to one of six operations by exact match on its Method string;
 * subclasses supply the gateway-specific implementations. An unknown Method yields a response with
 * Code "999" instead of an exception.
 */
namespace SelviNex.M3ServicesLib.M3CreditCard
{
    abstract class GatewayBase
    {
        #region Constructors

        protected GatewayBase()
        {
        }

        #endregion

        #region Methods - Abstract

        protected abstract M3CreditCardResponse Credit(M3CreditCardRequest m3Req);
        protected abstract M3CreditCardResponse Preauth(M3CreditCardRequest m3Req);
        protected abstract M3CreditCardResponse Postauth(M3CreditCardRequest m3Req);
        protected abstract M3CreditCardResponse Reversal(M3CreditCardRequest m3Req);
        protected abstract M3CreditCardResponse Sale(M3CreditCardRequest m3Req);
        protected abstract M3CreditCardResponse StoreCard(M3CreditCardRequest m3Req);

        #endregion

        #region Methods - Public

        public M3CreditCardResponse DoTransaction(M3CreditCardRequest m3Req)
        {
            M3CreditCardResponse m3Response = null;

            // Matching is exact and case-sensitive: "sale" or an empty Method falls to the
            // default, and a null Method reaches the default as well.
            switch (m3Req.Method)
            {
                case "CREDIT":
                    m3Response = this.Credit(m3Req);
                    break;
                case "PREAUTH":
                    m3Response = this.Preauth(m3Req);
                    break;
                case "POSTAUTH":
                    m3Response = this.Postauth(m3Req);
                    break;
                case "REVERSAL":
                    m3Response = this.Reversal(m3Req);
                    break;
                case "SALE":
                    m3Response = this.Sale(m3Req);
                    break;
                case "STORE.CARD":
                    m3Response = this.StoreCard(m3Req);
                    break;
                default:
                    // Unrecognised methods are not sent anywhere: the response carries Code "999",
                    // Approved stays false and every other field stays null.
                    m3Response = new M3CreditCardResponse();
                    m3Response.Code = "999";
                    break;
            }

            return m3Response;
        }

        #endregion
    }
}
