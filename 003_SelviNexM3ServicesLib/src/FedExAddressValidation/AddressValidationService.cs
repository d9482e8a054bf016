namespace SelviNex.M3ServicesLib.FedExAddressValidation {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [WebServiceBindingAttribute(Name="AddressValidationServiceSoapBinding", Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class AddressValidationService : SoapHttpClientProtocol {

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://fedex.com/ws/addressvalidation/v2/addressValidation", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElementAttribute("AddressValidationReply", Namespace="http://fedex.com/ws/addressvalidation/v2")]
        public AddressValidationReply addressValidation([XmlElementAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")] AddressValidationRequest AddressValidationRequest) {
            object[] results = this.Invoke("addressValidation", new object[] {
                        AddressValidationRequest});
            return ((AddressValidationReply)(results[0]));
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class AddressValidationRequest {
        public WebAuthenticationDetail WebAuthenticationDetail { get; set; }
        public ClientDetail ClientDetail { get; set; }
        public VersionId Version { get; set; }
        public DateTime RequestTimestamp { get; set; }
        public AddressValidationOptions Options { get; set; }
        [XmlElementAttribute("AddressesToValidate")]
        public AddressToValidate[] AddressesToValidate { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class WebAuthenticationDetail {
        public WebAuthenticationCredential UserCredential { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class WebAuthenticationCredential {
        public string Key { get; set; }
        public string Password { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class ClientDetail {
        public string AccountNumber { get; set; }
        public string MeterNumber { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class VersionId {
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class AddressValidationOptions {
        public bool CheckResidentialStatus { get; set; }
        [XmlIgnoreAttribute()]
        public bool CheckResidentialStatusSpecified { get; set; }
        [XmlElementAttribute(DataType="nonNegativeInteger")]
        public string MaximumNumberOfMatches { get; set; }
        public AddressValidationAccuracyType StreetAccuracy { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class AddressToValidate {
        public string AddressId { get; set; }
        public string CompanyName { get; set; }
        public Address Address { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class Address {
        [XmlElementAttribute("StreetLines")]
        public string[] StreetLines { get; set; }
        public string City { get; set; }
        public string StateOrProvinceCode { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class AddressValidationReply {
        public NotificationSeverityType HighestSeverity { get; set; }
        [XmlElementAttribute("Notifications")]
        public Notification[] Notifications { get; set; }
        [XmlElementAttribute("AddressResults")]
        public AddressValidationResult[] AddressResults { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class Notification {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class AddressValidationResult {
        [XmlElementAttribute("ProposedAddressDetails")]
        public ProposedAddressDetail[] ProposedAddressDetails { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public partial class ProposedAddressDetail {
        [XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Score { get; set; }
        [XmlElementAttribute("Changes")]
        public AddressValidationChangeType[] Changes { get; set; }
        public ResidentialStatusType ResidentialStatus { get; set; }
        [XmlIgnoreAttribute()]
        public bool ResidentialStatusSpecified { get; set; }
        public string CompanyName { get; set; }
        public Address Address { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public partial class addressValidationCompletedEventArgs : AsyncCompletedEventArgs {

        private object[] results;

        internal addressValidationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public AddressValidationReply Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((AddressValidationReply)(this.results[0]));
            }
        }
    }
}
