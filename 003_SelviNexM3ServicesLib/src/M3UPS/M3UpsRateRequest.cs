/*
 * Carries a rate query: credentials, a shipper number, three addresses (shipper, ship-from and
 * ship-to), a service code, request options, a list of Package items and the endpoint URL. No
 * member validates or depends on another. The answer comes back as M3UpsRateResponse. Each Address
 * starts as a new empty instance, so a nested read meets null only if a setter stored null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Address = SelviNex.M3ServicesLib.M3FedEx.Address;

namespace SelviNex.M3ServicesLib.M3UPS
{
	[XmlInclude(typeof(Address))]
	public class M3UpsRateRequest
	{
		private string _accessKey = "";
		/// <summary>
		/// Starts empty and cannot be swapped out; packages are added to this list.
		/// </summary>
		private List<Package> _packages = new List<Package>();
		private string _password = "";
		private List<string> _requestOptions = new List<string>();
		/// <summary>
		/// Starts as "rate"; the setter stores any string unchanged.
		/// </summary>
		private string _requestType = "rate";
		private string _serviceCode = "";
		private Address _shipFromAddress = new Address();
		private Address _shipperAddress = new Address();
		private string _shipperNumber = "";
		private Address _shipToAddress = new Address();
		private string _url = "https://wwwcie.ups.com/webservices/Rate";
		private string _userName = "";

		public M3UpsRateRequest()
		{
		}

		public string AccessKey
		{
			get { return _accessKey; }
			set { _accessKey = value; }
		}

		public List<Package> Packages
		{
			get { return _packages; }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		public List<string> RequestOptions
		{
			get { return _requestOptions; }
		}

		public string RequestType
		{
			get { return _requestType; }
			set { _requestType = value; }
		}

		public string ServiceCode
		{
			get { return _serviceCode; }
			set { _serviceCode = value; }
		}

		public Address ShipFromAddress
		{
			get { return _shipFromAddress; }
			set { _shipFromAddress = value; }
		}

		public Address ShipperAddress
		{
			get { return _shipperAddress; }
			set { _shipperAddress = value; }
		}

		public string ShipperNumber
		{
			get { return _shipperNumber; }
			set { _shipperNumber = value; }
		}

		public Address ShipToAddress
		{
			get { return _shipToAddress; }
			set { _shipToAddress = value; }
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
