namespace SelviNex.M3ServicesLib.M3CreditCard
{
    public class M3CreditCardService
    {
        #region Methods - Public

        public M3CreditCardResponse DoTransaction(M3CreditCardRequest m3Req)
        {
            string gw = m3Req.GatewayProvider;

            GatewayAgg ga = new GatewayAgg();
            return ga.DoTransaction(m3Req);
        }

        #endregion
    }
}
