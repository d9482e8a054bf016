/*
 * Routes every request through a new CyberSource GatewayAgg, which dispatches on the request's
 * Method.
 */
namespace SelviNex.M3ServicesLib.M3CreditCard
{
    public class M3CreditCardService
    {
        #region Methods - Public

        public M3CreditCardResponse DoTransaction(M3CreditCardRequest m3Req)
        {
            return new GatewayAgg().DoTransaction(m3Req);
        }

        #endregion
    }
}
