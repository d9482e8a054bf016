namespace SelviNex.M3ServicesLib.FedExRateService
{
    using System;
    using System.CodeDom.Compiler;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [WebServiceBindingAttribute(Name="RateServiceSoapBinding", Namespace="http://fedex.com/ws/rate/v9")]
    public partial class RateService : SoapHttpClientProtocol {

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://fedex.com/ws/rate/v9/getRates", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElementAttribute("RateReply", Namespace="http://fedex.com/ws/rate/v9")]
        public RateReply getRates([XmlElementAttribute(Namespace="http://fedex.com/ws/rate/v9")] RateRequest RateRequest) {
            object[] results = this.Invoke("getRates", new object[] {
                        RateRequest});
            return ((RateReply)(results[0]));
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class RateRequest {
        public WebAuthenticationDetail WebAuthenticationDetail { get; set; }
        public ClientDetail ClientDetail { get; set; }
        public VersionId Version { get; set; }
        public RequestedShipment RequestedShipment { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class WebAuthenticationDetail {
        public WebAuthenticationCredential UserCredential { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class WebAuthenticationCredential {
        public string Key { get; set; }
        public string Password { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class ClientDetail {
        public string AccountNumber { get; set; }
        public string MeterNumber { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class VersionId {
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class RequestedShipment {
        public Money TotalInsuredValue { get; set; }
        public PackagingType PackagingType { get; set; }
        public Party Shipper { get; set; }
        public Party Recipient { get; set; }
        public SmartPostShipmentDetail SmartPostDetail { get; set; }
        [XmlElementAttribute("RateRequestTypes")]
        public RateRequestType[] RateRequestTypes { get; set; }
        [XmlElementAttribute(DataType="nonNegativeInteger")]
        public string PackageCount { get; set; }
        public RequestedPackageDetailType PackageDetail { get; set; }
        [XmlIgnoreAttribute()]
        public bool PackageDetailSpecified { get; set; }
        [XmlElementAttribute("RequestedPackageLineItems")]
        public RequestedPackageLineItem[] RequestedPackageLineItems { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Party {
        public Address Address { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Address {
        [XmlElementAttribute("StreetLines")]
        public string[] StreetLines { get; set; }
        public string City { get; set; }
        public string StateOrProvinceCode { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
        public bool Residential { get; set; }
        [XmlIgnoreAttribute()]
        public bool ResidentialSpecified { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Money {
        public string Currency { get; set; }
        public decimal Amount { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Weight {
        public WeightUnits Units { get; set; }
        public decimal Value { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Dimensions {
        [XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Length { get; set; }
        [XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Width { get; set; }
        [XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Height { get; set; }
        public LinearUnits Units { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class RequestedPackageLineItem {
        [XmlElementAttribute(DataType="positiveInteger")]
        public string SequenceNumber { get; set; }
        public Weight Weight { get; set; }
        public Dimensions Dimensions { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class SmartPostShipmentDetail {
        public SmartPostIndiciaType Indicia { get; set; }
        [XmlIgnoreAttribute()]
        public bool IndiciaSpecified { get; set; }
        public SmartPostAncillaryEndorsementType AncillaryEndorsement { get; set; }
        [XmlIgnoreAttribute()]
        public bool AncillaryEndorsementSpecified { get; set; }
        public string HubId { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class RateReply {
        public NotificationSeverityType HighestSeverity { get; set; }
        [XmlElementAttribute("Notifications")]
        public Notification[] Notifications { get; set; }
        [XmlElementAttribute("RateReplyDetails")]
        public RateReplyDetail[] RateReplyDetails { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Notification {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class RateReplyDetail {
        public ServiceType ServiceType { get; set; }
        [XmlElementAttribute("RatedShipmentDetails")]
        public RatedShipmentDetail[] RatedShipmentDetails { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class RatedShipmentDetail {
        public ShipmentRateDetail ShipmentRateDetail { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class ShipmentRateDetail {
        public ReturnedRateType RateType { get; set; }
        public string RateScale { get; set; }
        public string RateZone { get; set; }
        public PricingCodeType PricingCode { get; set; }
        public RatedWeightMethod RatedWeightMethod { get; set; }
        public MinimumChargeType MinimumChargeType { get; set; }
        public CurrencyExchangeRate CurrencyExchangeRate { get; set; }
        [XmlElementAttribute("SpecialRatingApplied")]
        public SpecialRatingAppliedType[] SpecialRatingApplied { get; set; }
        [XmlElementAttribute(DataType="nonNegativeInteger")]
        public string DimDivisor { get; set; }
        public RateDimensionalDivisorType DimDivisorType { get; set; }
        public decimal FuelSurchargePercent { get; set; }
        public Weight TotalBillingWeight { get; set; }
        public Weight TotalDimWeight { get; set; }
        public Money TotalBaseCharge { get; set; }
        public Money TotalFreightDiscounts { get; set; }
        public Money TotalNetFreight { get; set; }
        public Money TotalSurcharges { get; set; }
        public Money TotalNetFedExCharge { get; set; }
        public Money TotalTaxes { get; set; }
        public Money TotalNetCharge { get; set; }
        public Money TotalRebates { get; set; }
        public Money TotalDutiesAndTaxes { get; set; }
        public Money TotalNetChargeWithDutiesAndTaxes { get; set; }
        public VariableHandlingCharges TotalVariableHandlingCharges { get; set; }
        public FreightRateDetail FreightRateDetail { get; set; }
        [XmlElementAttribute("FreightDiscounts")]
        public RateDiscount[] FreightDiscounts { get; set; }
        [XmlElementAttribute("Rebates")]
        public Rebate[] Rebates { get; set; }
        [XmlElementAttribute("Surcharges")]
        public Surcharge[] Surcharges { get; set; }
        [XmlElementAttribute("Taxes")]
        public Tax[] Taxes { get; set; }
        [XmlElementAttribute("DutiesAndTaxes")]
        public EdtCommodityTax[] DutiesAndTaxes { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class CurrencyExchangeRate {
        public string FromCurrency { get; set; }
        public string IntoCurrency { get; set; }
        public decimal Rate { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class VariableHandlingCharges {
        public Money VariableHandlingCharge { get; set; }
        public Money TotalCustomerCharge { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class FreightRateDetail {
        public string QuoteNumber { get; set; }
        public FreightBaseChargeCalculationType BaseChargeCalculation { get; set; }
        [XmlElementAttribute("BaseCharges")]
        public FreightBaseCharge[] BaseCharges { get; set; }
        [XmlElementAttribute("Notations")]
        public FreightRateNotation[] Notations { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Surcharge {
        public string Description { get; set; }
        public Money Amount { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class RateDiscount {
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Rebate {
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class Tax {
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class EdtCommodityTax {
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class FreightBaseCharge {
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public partial class FreightRateNotation {
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum NotificationSeverityType {
        ERROR,
        FAILURE,
        NOTE,
        SUCCESS,
        WARNING,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum RateRequestType {
        ACCOUNT,
        LIST,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum RequestedPackageDetailType {
        INDIVIDUAL_PACKAGES,
        PACKAGE_GROUPS,
        PACKAGE_SUMMARY,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum PackagingType {
        FEDEX_BOX,
        FEDEX_ENVELOPE,
        FEDEX_PAK,
        FEDEX_TUBE,
        YOUR_PACKAGING,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum ServiceType {
        FEDEX_2_DAY,
        FEDEX_EXPRESS_SAVER,
        FEDEX_GROUND,
        FIRST_OVERNIGHT,
        GROUND_HOME_DELIVERY,
        PRIORITY_OVERNIGHT,
        SMART_POST,
        STANDARD_OVERNIGHT,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum WeightUnits {
        KG,
        LB,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum LinearUnits {
        CM,
        IN,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum SmartPostIndiciaType {
        MEDIA_MAIL,
        PARCEL_RETURN,
        PARCEL_SELECT,
        PRESORTED_BOUND_PRINTED_MATTER,
        PRESORTED_STANDARD,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum SmartPostAncillaryEndorsementType {
        ADDRESS_CORRECTION,
        CARRIER_LEAVE_IF_NO_RESPONSE,
        CHANGE_SERVICE,
        FORWARDING_SERVICE,
        RETURN_SERVICE,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum ReturnedRateType {
        PAYOR_ACCOUNT_PACKAGE,
        PAYOR_ACCOUNT_SHIPMENT,
        PAYOR_LIST_PACKAGE,
        PAYOR_LIST_SHIPMENT,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum PricingCodeType {
        ACTUAL,
        BASE,
        PACKAGE,
        SHIPMENT,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum RatedWeightMethod {
        ACTUAL,
        DIM,
        OVERSIZE,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum MinimumChargeType {
        CUSTOMER,
        EARNED_DISCOUNT,
        MIXED,
        RATE_SCALE,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum RateDimensionalDivisorType {
        COUNTRY,
        CUSTOMER_SPECIFIC,
        OTHER,
        PRODUCT,
        WAIVED,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum SpecialRatingAppliedType {
        FIXED_FUEL_SURCHARGE,
        IMPORT_PRICING,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum FreightBaseChargeCalculationType {
        LINEAR_FEET,
        UNIT_PRICING,
    }
}
