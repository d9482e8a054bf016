/*
 * Holds the result of an address check: candidate matches as AVMatch items, alerts as CodeDesc
 * pairs, and a status code and description. Both lists are created empty and exposed get-only, so
 * an empty list, not null, means none were stored.
 */
using System.Collections.Generic;

namespace SelviNex.M3ServicesLib.M3UPS
{
    public class M3UpsAVResponse
    {
        private List<AVMatch> _matches = new List<AVMatch>();
        private List<CodeDesc> _alerts = new List<CodeDesc>();
        private string _statusCode = "";
        private string _statusDesc = "";

        public M3UpsAVResponse()
        {
        }

        public List<AVMatch> Matches
        {
            get { return _matches; }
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
