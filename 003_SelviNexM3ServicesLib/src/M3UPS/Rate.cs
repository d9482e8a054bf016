/*
 * Describes one priced service in a rate response: a service code and description, two monetary
 * amounts held as strings, and one currency code. The amounts are never parsed, so their format
 * and precision are exactly what was stored.
 */
namespace SelviNex.M3ServicesLib.M3UPS
{
    public class Rate
    {
        private string _currencyCode = "";
        /// <summary>
        /// Both amounts share the single CurrencyCode. Either amount can be empty while the other
        /// is set.
        /// </summary>
        private string _monetaryValueAccount = "";
        private string _monetaryValueList = "";
        private string _serviceCode = "";
        private string _serviceDesc = "";

        public Rate()
        {
        }

        public string CurrencyCode
        {
            get { return _currencyCode; }
            set { _currencyCode = value; }
        }

        public string MonetaryValueAccount
        {
            get { return _monetaryValueAccount; }
            set { _monetaryValueAccount = value; }
        }

        public string MonetaryValueList
        {
            get { return _monetaryValueList; }
            set { _monetaryValueList = value; }
        }

        public string ServiceCode
        {
            get { return _serviceCode; }
            set { _serviceCode = value; }
        }

        public string ServiceDesc
        {
            get { return _serviceDesc; }
            set { _serviceDesc = value; }
        }
    }
}
