/*
 * Carries everything needed to ask for an address check: credentials, the endpoint URL, the
 * address to check and some tuning values. It has no behaviour; whatever sends it reads these
 * properties, and M3UpsAVResponse holds the answer. XmlInclude registers the shared Address type,
 * taken from the M3FedEx namespace, with XmlSerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Address = SelviNex.M3ServicesLib.M3FedEx.Address;

namespace SelviNex.M3ServicesLib.M3UPS
{
	[XmlInclude(typeof(Address))]
	public class M3UpsAVRequest
	{
		private string _accessKey = "";
		private string _accountNumber = "";
		/// <summary>
		/// These defaults stand until a caller overwrites them. No setter checks a new value
		/// against an allowed set.
		/// </summary>
		private string _accuracy = "MEDIUM";
		private Address _addressToCheck = new Address();
		private string _checkResidentialStatus = "N";
		/// <summary>
		/// A plain int with no range check, so zero or negative values are stored as given.
		/// </summary>
		private int _maxMatches = 10;
		private string _meterNumber = "";
		private string _password = "";
		private List<string> _requestOptions = new List<string>();
		private string _url = "https://wwwcie.ups.com/webservices/XAV";
		private string _userName = "";

		public M3UpsAVRequest()
		{
		}

		public string AccessKey
		{
			get { return _accessKey; }
			set { _accessKey = value; }
		}

		public string AccountNumber
		{
			get { return _accountNumber; }
			set { _accountNumber = value; }
		}

		public string Accuracy
		{
			get { return _accuracy; }
			set { _accuracy = value; }
		}

		public Address AddressToCheck
		{
			get { return _addressToCheck; }
			set { _addressToCheck = value; }
		}

		public string CheckResidentialStatus
		{
			get { return _checkResidentialStatus; }
			set { _checkResidentialStatus = value; }
		}

		public int MaxMatches
		{
			get { return _maxMatches; }
			set { _maxMatches = value; }
		}

		public string MeterNumber
		{
			get { return _meterNumber; }
			set { _meterNumber = value; }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		/// <summary>
		/// Get-only: callers add options to the returned list, and the list can never be replaced
		/// with null.
		/// </summary>
		public List<string> RequestOptions
		{
			get { return _requestOptions; }
		}

		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}

		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}
	}
}
