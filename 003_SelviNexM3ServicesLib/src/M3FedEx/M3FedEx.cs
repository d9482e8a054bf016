using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using nsoftware.InPay;


namespace SelviNex.M3ServicesLib.M3FedEx
{
    #region M3Objects

    /// <summary>
    /// Address data shared by both carriers' requests and responses. Every string defaults to "",
    /// so an address that was never filled in serializes with empty elements instead of nulls.
    /// </summary>
    public class Address
    {
        /// <summary>
        /// List of address lines
        /// </summary>
        [XmlArrayItem( "Line", typeof(string))]
        public List<string> AddressLines
        {
            // The property is get-only and backed by a list created with the object, so callers
            // add lines to it instead of replacing it, and it is never null.
            get { return _addressLines; }
        }

        /// <summary>
        /// City
        /// </summary>
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        /// <summary>
        /// Company Name
        /// </summary>
        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }

        /// <summary>
        /// Country Code
        /// </summary>
        public string CountryCode
        {
            get { return _countryCode; }
            set { _countryCode = value; }
        }

        /// <summary>
        /// Residential
        /// </summary>
        public string Residential
        {
            // This field is carried for serialization only. Neither the rating nor the validation
            // code fills or reads it.
            get { return _residential; }
            set { _residential = value; }
        }

        /// <summary>
        /// Postal Code
        /// </summary>
        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        /// <summary>
        /// State or Province Code
        /// </summary>
        public string StateProvinceCode
        {
            get { return _stateProvinceCode; }
            set { _stateProvinceCode = value; }
        }


        //members map directly to M3 Object (see M3XmlSchema.doc)
        private List<string> _addressLines = new List<string>();
        private string _city = "";
        private string _companyName = "";
        private string _countryCode = "";
        private string _residential = "";
        private string _postalCode = "";
        private string _stateProvinceCode = "";
    }

    /// <summary>
    /// One candidate address returned from validation, together with its residential status, score
    /// and change notes.
    /// </summary>
    public class AVMatch
    {
        /// <summary>
        /// Matched Address
        /// </summary>
        public Address AddressMatched
        {
            // This starts out as a new empty Address, so code that fills a match can write into it
            // without creating one first.
            get { return _addressMatched; }
            set { _addressMatched = value; }
        }

        /// <summary>
        /// Changes, if any
        /// </summary>
        [XmlArray("Changes")]
        [XmlArrayItem("Change")]
        public List<string> Changes
        {
            // Get-only and created with the object, so the list is never null. The validation code
            // never fills it.
            get { return _changes; }
        }

        /// <summary>
        /// Residential status
        /// </summary>
        public string ResidentialStatus
        {
            // Stays "" when no residential check was asked for or the service gave no
            // classification.
            get { return _residentialStatus; }
            set { _residentialStatus = value; }
        }

        /// <summary>
        /// Score
        /// </summary>
        public string Score
        {
            get { return _score; }
            set { _score = value; }
        }


        //members map directly to M3 Object (see M3XmlSchema.doc)
        private Address _addressMatched = new Address();
        private List<string> _changes = new List<string>();
        private string _residentialStatus = "";
        private string _score = "";

    }

    /// <summary>
    /// A code and description pair, used for service alerts. The empty constructor lets
    /// XmlSerializer create instances.
    /// </summary>
    public class CodeDesc
    {
        private string _code = "";
        private string _desc = "";

        public CodeDesc()
        {
        }
        public CodeDesc(string newCode, string newDesc)
        {
            // The values are stored exactly as given, so a null passed in replaces the "" default.
            _code = newCode;
            _desc = newDesc;
        }
        /// <summary>
        /// Code value
        /// </summary>
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get { return _desc; }
            set { _desc = value; }
        }
    }

    /// <summary>
    /// A general name and value pair. The empty constructor is there for XmlSerializer.
    /// </summary>
    public class NVPair
    {
        private string _name = "";
        private string _value = "";

        public NVPair()
        {
        }

        public NVPair(string name, string value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    /// <summary>
    /// One package to be rated. Every measure is kept as a string and passed on as it stands, so no
    /// number parsing or unit conversion happens here.
    /// </summary>
    public class Package
    {
        /// <summary>
        /// Declared value for insurance
        /// </summary>
        public string DeclaredValue
        {
            // An empty string means no declared value: rating then sends no insurance block for
            // this package.
            get { return _declaredValue; }
            set { _declaredValue = value; }
        }

        /// <summary>
        /// Unit of measure code for Height, Length, and Width
        /// </summary>
        public string DimensionUomCode
        {
            // If this or any one of the dimensions is non-empty, rating sends a Dimensions block
            // for the package.
            get { return _dimensionUomCode; }
            set { _dimensionUomCode = value; }
        }

        /// <summary>
        /// Height of the package (top to bottom)
        /// </summary>
        public string Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Length of the package (front to back)
        /// </summary>
        public string Length
        {
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// Package type code
        /// </summary>
        public string PackagingType
        {
            get { return _packagingType; }
            set { _packagingType = value; }
        }

        /// <summary>
        /// Weight of package
        /// </summary>
        public string Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        /// <summary>
        /// Unit of measure code for weight
        /// </summary>
        public string WeightUomCode
        {
            get { return _weightUomCode; }
            set { _weightUomCode = value; }
        }

        /// <summary>
        /// Unit of measure textual description for weight
        /// </summary>
        public string WeightUomDesc
        {
            get { return _weightUomDesc; }
            set { _weightUomDesc = value; }
        }

        /// <summary>
        /// Width of package (left to right)
        /// </summary>
        public string Width
        {
            get { return _width; }
            set { _width = value; }
        }


        //members map directly to M3 Object (see M3XmlSchema.doc)
        private string _declaredValue = "";
        private string _dimensionUomCode = "";
        private string _height = "";
        private string _length = "";
        private string _packagingType = "";
        private string _weight = "";
        private string _weightUomCode = "";
        private string _weightUomDesc = "";
        private string _width = "";

    }

    /// <summary>
    /// One rated service. The list and account amounts are kept as the strings the service
    /// returned, not as numbers.
    /// </summary>
    public class Rate
    {
        /// <summary>
        /// Currency code
        /// </summary>
        public string CurrencyCode
        {
            get { return _currencyCode; }
            set { _currencyCode = value; }
        }

        /// <summary>
        /// Monetary value for customer's account rates
        /// </summary>
        public string MonetaryValueAccount
        {
            // Stays "" when the reply has no negotiated charge for this service.
            get { return _monetaryValueAccount; }
            set { _monetaryValueAccount = value; }
        }

        /// <summary>
        /// Monetary value for the list rates
        /// </summary>
        public string MonetaryValueList
        {
            get { return _monetaryValueList; }
            set { _monetaryValueList = value; }
        }

        /// <summary>
        /// Name-value list for account rates
        /// </summary>
        public List<NVPair> AccountNVPairs
        {
            get { return _accountNVPairs; }
            set { _accountNVPairs = value; }
        }

        /// <summary>
        /// Name-value list for list rates
        /// </summary>
        public List<NVPair> ListNVPairs
        {
            get { return _listNVPairs; }
            set { _listNVPairs = value; }
        }

        /// <summary>
        /// FedEx M3 rate service code for this rate
        /// </summary>
        public string ServiceCode
        {
            get { return _serviceCode; }
            set { _serviceCode = value; }
        }

        /// <summary>
        /// FedEx M3 rate service description
        /// </summary>
        public string ServiceDesc
        {
            get { return _serviceDesc; }
            set { _serviceDesc = value; }
        }

        //members map directly to M3 Object (see M3XmlSchema.doc)
        private string _currencyCode = "";
        private string _monetaryValueAccount = "";
        private string _monetaryValueList = "";
        private List<NVPair> _accountNVPairs = new List<NVPair>();
        private List<NVPair> _listNVPairs = new List<NVPair>();
        private string _serviceCode = "";
        private string _serviceDesc = "";

    }

    /// <summary>
    /// Extra details for one service type of the second carrier. The rating code shown here never
    /// reads them.
    /// </summary>
    public class SmartPostDetail
    {
        /// <summary>
        /// Ancillary Endorsement Code
        /// </summary>
        public string AncillaryEndorsement
        {
            get { return _ancillaryEndorsement; }
            set { _ancillaryEndorsement = value; }
        }

        /// <summary>
        /// Hub ID
        /// </summary>
        public string HubId
        {
            get { return _hubId; }
            set { _hubId = value; }
        }

        /// <summary>
        /// Mailing indicia code
        /// </summary>
        public string Indicia
        {
            get { return _indicia; }
            set { _indicia = value; }
        }


        //members map directly to M3 Object (see M3XmlSchema.doc)
        private string _ancillaryEndorsement = "";
        private string _hubId = "";
        private string _indicia = "";
    }
    #endregion

    #region M3Requests

    /// <summary>
    /// Address Validation Request
    /// </summary>
    [XmlInclude(typeof(Address))]
    public class M3FedExAVRequest
    {
        /// <summary>
        /// FedEx AccessKey
        /// </summary>
        public string AccessKey
        {
            get { return _accessKey; }
            set { _accessKey = value; }
        }

        /// <summary>
        /// FedEx Account Number
        /// </summary>
        public string AccountNumber
        {
            get { return _accountNumber; }
            set { _accountNumber = value; }
        }

        /// <summary>
        /// Add Validation Accuracy: VALUEONLY, STREETONLY, TIGHT, MEDIUM, LOOSE
        /// </summary>
        public string Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        /// <summary>
        /// Address to be validated
        /// </summary>
        public Address AddressToCheck
        {
            get { return _addressToCheck; }
            set { _addressToCheck = value; }
        }

        /// <summary>
        /// Y = Check Residential Status, N = Skip Check
        /// </summary>
        public string CheckResidentialStatus
        {
            get { return _checkResidentialStatus; }
            set { _checkResidentialStatus = value; }
        }

        /// <summary>
        /// Maximum number of matches to return, default is 10
        /// </summary>
        public int MaxMatches
        {
            get { return _maxMatches; }
            set { _maxMatches = value; }
        }

        /// <summary>
        ///  FedEx Meter Number
        /// </summary>
        public string MeterNumber
        {
            get { return _meterNumber; }
            set { _meterNumber = value; }
        }

        /// <summary>
        /// FedEx Password
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Connect-And-Close, CLOSE, CONNECT, MEMORY
        /// </summary>
        public List<string> RequestOptions
        {
            get { return _requestOptions; }
        }

        /// <summary>
        /// URL to be called, uses test server by default
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        ///  FedEx UserName
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }


        //members map directly to M3 Request (see M3XmlSchema.doc)
        private string _accessKey = "";
        private string _accountNumber = "";
        /// <summary>
        /// Validation accuracy defaults to MEDIUM, and CheckResidentialStatus defaults to "N", so
        /// the residential check is off unless a caller sets it.
        /// </summary>
        private string _accuracy = "MEDIUM";
        private Address _addressToCheck = new Address();
        private string _checkResidentialStatus = "N";
        /// <summary>
        /// A default of 10 matches is kept on the object itself, so a request built without this
        /// field still carries a limit.
        /// </summary>
        private int _maxMatches = 10;
        private string _meterNumber = "";
        private string _password = "";
        private List<string> _requestOptions = new List<string>();
        /// <summary>
        /// Both request types default to test endpoints. Production callers must set Url, or they
        /// will reach the test server.
        /// </summary>
        private string _url = "https://gatewaybeta.fedex.com:443/web-services";
        private string _userName = "";
    }

    /// <summary>
    /// Rate Request
    /// </summary>
    [XmlInclude(typeof(Address))]
    public class M3FedExRateRequest
    {
        /// <summary>
        /// FedEx Access Key
        /// </summary>
        public string AccessKey
        {
            get { return _accessKey; }
            set { _accessKey = value; }
        }

        /// <summary>
        /// FedEx Acount Number
        /// </summary>
        public string AccountNumber
        {
            get { return _accountNumber; }
            set { _accountNumber = value; }
        }

        /// <summary>
        /// FedEx Meter Number
        /// </summary>
        public string MeterNumber
        {
            get { return _meterNumber; }
            set { _meterNumber = value; }
        }

        /// <summary>
        /// List of packages to be rated
        /// </summary>
        public List<Package> Packages
        {
            get { return _packages; }
        }

        /// <summary>
        /// Package Code
        /// </summary>
        public string PackagingType
        {
            get { return _packagingType; }
            set { _packagingType = value; }
        }

        /// <summary>
        /// FedEx Password
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Request Options: CLOSE, CONNECT, MEMORY, etc
        /// </summary>
        public List<string> RequestOptions
        {
            get { return _requestOptions; }
        }

        /// <summary>
        /// Request Type: UAV, LTL, rate, etc.
        /// </summary>
        public string RequestType
        {
            get { return _requestType; }
            set { _requestType = value; }
        }

        /// <summary>
        /// Service Code: STANDARD_OVERNIGHT, GROUND, FEDEX_2DAY, etc.
        /// </summary>
        public string ServiceCode
        {
            get { return _serviceCode; }
            set { _serviceCode = value; }
        }

        /// <summary>
        /// Ship From Address
        /// </summary>
        public Address ShipFromAddress
        {
            get { return _shipFromAddress; }
            set { _shipFromAddress = value; }
        }

        /// <summary>
        /// Shipper Address
        /// </summary>
        public Address ShipperAddress
        {
            get { return _shipperAddress; }
            set { _shipperAddress = value; }
        }

        /// <summary>
        /// Ship To Address
        /// </summary>
        public Address ShipToAddress
        {
            get { return _shipToAddress; }
            set { _shipToAddress = value; }
        }

        /// <summary>
        /// SmartPost Detail
        /// </summary>
        public SmartPostDetail SmartPost
        {
            get { return _smartPost; }
            set { _smartPost = value; }
        }

        /// <summary>
        /// Web Service URL
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// FedEx User Name
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }


        //members map directly to M3 Request (in M3XmlSchema.doc)
        private string _accessKey = "";
        private string _accountNumber = "";
        private string _meterNumber = "";
        private List<Package> _packages = new List<Package>();
        private string _packagingType = "";
        private string _password = "";
        private List<string> _requestOptions = new List<string>();
        /// <summary>
        /// The request type defaults to "rate".
        /// </summary>
        private string _requestType = "rate";
        private string _serviceCode = "";
        private Address _shipFromAddress = new Address();
        private Address _shipperAddress = new Address();
        private Address _shipToAddress = new Address();
        private SmartPostDetail _smartPost = new SmartPostDetail();
        private string _url = "https://wsbeta.fedex.com:443/web-services/rate";
        private string _userName = "";
    }
    #endregion

    #region M3Responses

    /// <summary>
    /// Validation result. Matches and Alerts are get-only lists created with the object, so they
    /// are never null and stay empty when the service returns nothing.
    /// </summary>
    public class M3FedExAVResponse
    {
        /// <summary>
        /// List of matching addresses, if any
        /// </summary>
        public List<AVMatch> Matches
        {
            get { return _matches; }
        }

        /// <summary>
        /// List of alert codes and messages
        /// </summary>
        public List<CodeDesc> Alerts
        {
            get { return _alerts; }
        }

        /// <summary>
        /// FedEx Status Code, &lt; 3 = Query successful
        /// </summary>
        public string StatusCode
        {
            // Per its description, a status below 3 means success. The value is a string, so
            // callers must parse it before comparing.
            get { return _statusCode; }
            set { _statusCode = value; }
        }

        /// <summary>
        /// FedEx Status Description
        /// </summary>
        public string StatusDesc
        {
            get { return _statusDesc; }
            set { _statusDesc = value; }
        }

        //members map directly to M3 Object (see M3XmlSchema.doc)
        private List<AVMatch> _matches = new List<AVMatch>();
        private List<CodeDesc> _alerts = new List<CodeDesc>();
        private string _statusCode = "";
        private string _statusDesc = "";

    }

    /// <summary>
    /// Rate result, with one Rate per rated service. Rates and Alerts are created with the object
    /// and are never null.
    /// </summary>
    public class M3FedExRateResponse
    {
        /// <summary>
        /// List of rates returned from FedEx server
        /// </summary>
        public List<Rate> Rates
        {
            get { return _rates; }
        }

        /// <summary>
        /// List of alert codes and messages
        /// </summary>
        public List<CodeDesc> Alerts
        {
            get { return _alerts; }
        }

        /// <summary>
        /// FedEx Status Code, &lt; 3 = Query successful
        /// </summary>
        public string StatusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }

        /// <summary>
        /// FedEx Status Description
        /// </summary>
        public string StatusDesc
        {
            get { return _statusDesc; }
            set { _statusDesc = value; }
        }


        //members map directly to M3 Object (see M3XmlSchema.doc)
        private List<Rate> _rates = new List<Rate>();
        private List<CodeDesc> _alerts = new List<CodeDesc>();
        private string _statusCode = "";
        private string _statusDesc = "";


    }

    #endregion
}
