namespace SelviNex.M3ServicesLib.UpsOnlineTools {
    using System;
    using System.CodeDom.Compiler;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [WebServiceBindingAttribute(Name="RateBinding", Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class RateService : SoapHttpClientProtocol {

        /// <remarks/>
        public UPSSecurity UPSSecurityValue;

        /// <remarks/>
        [SoapHeaderAttribute("UPSSecurityValue")]
        [SoapDocumentMethodAttribute("http://onlinetools.ups.com/webservices/RateBinding/v1.1", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElementAttribute("RateResponse", Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
        public RateResponse ProcessRate([XmlElementAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")] RateRequest RateRequest) {
            object[] results = this.Invoke("ProcessRate", new object[] {
                        RateRequest});
            return ((RateResponse)(results[0]));
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/UPSS/v1.0", AnonymousType=true)]
    [XmlRootAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/UPSS/v1.0", IsNullable=false)]
    public partial class UPSSecurity : SoapHeader {
        public UPSSecurityUsernameToken UsernameToken { get; set; }
        public UPSSecurityServiceAccessToken ServiceAccessToken { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/UPSS/v1.0", AnonymousType=true)]
    public partial class UPSSecurityUsernameToken {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/UPSS/v1.0", AnonymousType=true)]
    public partial class UPSSecurityServiceAccessToken {
        public string AccessLicenseNumber { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")]
    public partial class RequestType {
        [XmlElementAttribute("RequestOption")] public string[] RequestOption { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1", AnonymousType=true)]
    public partial class RateRequest {
        [XmlElementAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")] public RequestType Request { get; set; }
        public ShipmentType Shipment { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipmentType {
        public ShipperType Shipper { get; set; }
        public ShipToType ShipTo { get; set; }
        public ShipFromType ShipFrom { get; set; }
        public CodeDescriptionType Service { get; set; }
        [XmlElementAttribute("Package")] public PackageType[] Package { get; set; }
        public ShipmentRatingOptionsType ShipmentRatingOptions { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipperType {
        public string ShipperNumber { get; set; }
        public AddressType Address { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipToType {
        public ShipToAddressType Address { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipFromType {
        public AddressType Address { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class AddressType {
        [XmlElementAttribute("AddressLine")] public string[] AddressLine { get; set; }
        public string City { get; set; }
        public string StateProvinceCode { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipToAddressType {
        [XmlElementAttribute("AddressLine")] public string[] AddressLine { get; set; }
        public string City { get; set; }
        public string StateProvinceCode { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class CodeDescriptionType {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class PackageType {
        public CodeDescriptionType PackagingType { get; set; }
        public DimensionsType Dimensions { get; set; }
        public PackageWeightType PackageWeight { get; set; }
        public PackageServiceOptionsType PackageServiceOptions { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class DimensionsType {
        public CodeDescriptionType UnitOfMeasurement { get; set; }
        public string Length { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class PackageWeightType {
        public CodeDescriptionType UnitOfMeasurement { get; set; }
        public string Weight { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class PackageServiceOptionsType {
        public InsuredValueType DeclaredValue { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class InsuredValueType {
        public string CurrencyCode { get; set; }
        public string MonetaryValue { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipmentRatingOptionsType {
        public string NegotiatedRatesIndicator { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1", AnonymousType=true)]
    public partial class RateResponse {
        [XmlElementAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")] public ResponseType Response { get; set; }
        [XmlElementAttribute("RatedShipment")] public RatedShipmentType[] RatedShipment { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")]
    public partial class ResponseType {
        public CodeDescriptionType1 ResponseStatus { get; set; }
        [XmlElementAttribute("Alert")] public CodeDescriptionType1[] Alert { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(TypeName="CodeDescriptionType", Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")]
    public partial class CodeDescriptionType1 {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class RatedShipmentType {
        public CodeDescriptionType Service { get; set; }
        public ChargesType TotalCharges { get; set; }
        public TotalChargeType NegotiatedRateCharges { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ChargesType {
        public string CurrencyCode { get; set; }
        public string MonetaryValue { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class TotalChargeType {
        public ChargesType TotalCharge { get; set; }
    }
}
