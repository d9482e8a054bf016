/*
 * Holds the result of a rate query: a list of Rate items, CodeDesc alerts, and a status code and
 * description. Both lists are created empty and are get-only, so callers should test Count rather
 * than null.
 */
using System.Collections.Generic;

namespace SelviNex.M3ServicesLib.M3UPS
{
    public class M3UpsRateResponse
    {
        private List<Rate> _rates = new List<Rate>();
        private List<CodeDesc> _alerts = new List<CodeDesc>();
        private string _statusCode = "";
        private string _statusDesc = "";

        public M3UpsRateResponse()
        {
        }

        public List<Rate> Rates
        {
            get { return _rates; }
        }

        public List<CodeDesc> Alerts
        {
            get { return _alerts; }
        }

        public string StatusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }

        public string StatusDesc
        {
            get { return _statusDesc; }
            set { _statusDesc = value; }
        }
    }
}
