/*
 * Holds one candidate address from an address check, with a list of change strings, a
 * residential-status string and a score string. M3UpsAVResponse collects these in its Matches
 * list. Every field starts non-null, and the Address type is shared from the M3FedEx namespace.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Address = SelviNex.M3ServicesLib.M3FedEx.Address;

namespace SelviNex.M3ServicesLib.M3UPS
{
    public class AVMatch
    {
        private Address _addressMatched = new Address();
        private List<string> _changes = new List<string>();
        private string _residentialStatus = "";
        private string _score = "";

        public AVMatch()
        {
        }

        public Address AddressMatched
        {
            get { return _addressMatched; }
            set { _addressMatched = value; }
        }

        /// <summary>
        /// Serialized as a Changes element that wraps one Change element per string. The property
        /// is get-only, so entries are added to the existing list and the list itself is never
        /// replaced.
        /// </summary>
        [XmlArray("Changes")]
        [XmlArrayItem("Change")]
        public List<string> Changes
        {
            get { return _changes; }
        }

        public string ResidentialStatus
        {
            get { return _residentialStatus; }
            set { _residentialStatus = value; }
        }

        public string Score
        {
            get { return _score; }
            set { _score = value; }
        }
    }
}
