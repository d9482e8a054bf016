namespace SelviNex.M3ServicesLib.FedExAddressValidation {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public enum AddressValidationAccuracyType {
        
        /// <remarks/>
        EXACT,
        
        /// <remarks/>
        TIGHT,
        
        /// <remarks/>
        MEDIUM,
        
        /// <remarks/>
        LOOSE,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public enum AddressValidationChangeType {
        
        /// <remarks/>
        APARTMENT_NUMBER_NOT_FOUND,
        
        /// <remarks/>
        APARTMENT_NUMBER_REQUIRED,
        
        /// <remarks/>
        NORMALIZED,
        
        /// <remarks/>
        REMOVED_DATA,
        
        /// <remarks/>
        BOX_NUMBER_REQUIRED,
        
        /// <remarks/>
        NO_CHANGES,
        
        /// <remarks/>
        MODIFIED_TO_ACHIEVE_MATCH,
        
        /// <remarks/>
        STREET_RANGE_MATCH,
        
        /// <remarks/>
        BOX_NUMBER_MATCH,
        
        /// <remarks/>
        RR_OR_HC_MATCH,
        
        /// <remarks/>
        CITY_MATCH,
        
        /// <remarks/>
        POSTAL_CODE_MATCH,
        
        /// <remarks/>
        RR_OR_HC_BOX_NUMBER_NEEDED,
        
        /// <remarks/>
        FORMATTED_FOR_COUNTRY,
        
        /// <remarks/>
        APO_OR_FPO_MATCH,
        
        /// <remarks/>
        GENERAL_DELIVERY_MATCH,
        
        /// <remarks/>
        FIELD_TRUNCATED,
        
        /// <remarks/>
        UNABLE_TO_APPEND_NON_ADDRESS_DATA,
        
        /// <remarks/>
        INSUFFICIENT_DATA,
        
        /// <remarks/>
        HOUSE_OR_BOX_NUMBER_NOT_FOUND,
        
        /// <remarks/>
        POSTAL_CODE_NOT_FOUND,
        
        /// <remarks/>
        INVALID_COUNTRY,
        
        /// <remarks/>
        SERVICE_UNAVAILABLE_FOR_ADDRESS,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public enum DeliveryPointValidationType {
        
        /// <remarks/>
        CONFIRMED,
        
        /// <remarks/>
        UNCONFIRMED,
        
        /// <remarks/>
        UNAVAILABLE,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public enum NotificationSeverityType {
        
        /// <remarks/>
        ERROR,
        
        /// <remarks/>
        FAILURE,
        
        /// <remarks/>
        NOTE,
        
        /// <remarks/>
        SUCCESS,
        
        /// <remarks/>
        WARNING,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/addressvalidation/v2")]
    public enum ResidentialStatusType {
        
        /// <remarks/>
        UNDETERMINED,
        
        /// <remarks/>
        BUSINESS,
        
        /// <remarks/>
        RESIDENTIAL,
        
        /// <remarks/>
        INSUFFICIENT_DATA,
        
        /// <remarks/>
        UNAVAILABLE,
        
        /// <remarks/>
        NOT_APPLICABLE_TO_COUNTRY,
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void addressValidationCompletedEventHandler(object sender, addressValidationCompletedEventArgs e);
}
