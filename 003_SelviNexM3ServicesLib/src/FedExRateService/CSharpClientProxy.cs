namespace SelviNex.M3ServicesLib.FedExRateService
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum AdditionalLabelsType {
        
        /// <remarks/>
        BROKER,
        
        /// <remarks/>
        CONSIGNEE,
        
        /// <remarks/>
        CUSTOMS,
        
        /// <remarks/>
        DESTINATION,
        
        /// <remarks/>
        MANIFEST,
        
        /// <remarks/>
        ORIGIN,
        
        /// <remarks/>
        RECIPIENT,
        
        /// <remarks/>
        SHIPPER,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum B13AFilingOptionType {
        
        /// <remarks/>
        FILED_ELECTRONICALLY,
        
        /// <remarks/>
        MANUALLY_ATTACHED,
        
        /// <remarks/>
        NOT_REQUIRED,
        
        /// <remarks/>
        SUMMARY_REPORTING,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum BarcodeSymbologyType {
        
        /// <remarks/>
        CODABAR,
        
        /// <remarks/>
        CODE128,
        
        /// <remarks/>
        CODE128B,
        
        /// <remarks/>
        CODE128C,
        
        /// <remarks/>
        CODE39,
        
        /// <remarks/>
        CODE93,
        
        /// <remarks/>
        I2OF5,
        
        /// <remarks/>
        MANUAL,
        
        /// <remarks/>
        PDF417,
        
        /// <remarks/>
        POSTNET,
        
        /// <remarks/>
        UCC128,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CarrierCodeType {
        
        /// <remarks/>
        FDXC,
        
        /// <remarks/>
        FDXE,
        
        /// <remarks/>
        FDXG,
        
        /// <remarks/>
        FXCC,
        
        /// <remarks/>
        FXFR,
        
        /// <remarks/>
        FXSP,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum ClearanceBrokerageType {
        
        /// <remarks/>
        BROKER_INCLUSIVE,
        
        /// <remarks/>
        BROKER_INCLUSIVE_NON_RESIDENT_IMPORTER,
        
        /// <remarks/>
        BROKER_SELECT,
        
        /// <remarks/>
        BROKER_SELECT_NON_RESIDENT_IMPORTER,
        
        /// <remarks/>
        BROKER_UNASSIGNED,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CodAddTransportationChargesType {
        
        /// <remarks/>
        ADD_ACCOUNT_COD_SURCHARGE,
        
        /// <remarks/>
        ADD_ACCOUNT_NET_CHARGE,
        
        /// <remarks/>
        ADD_ACCOUNT_NET_FREIGHT,
        
        /// <remarks/>
        ADD_ACCOUNT_TOTAL_CUSTOMER_CHARGE,
        
        /// <remarks/>
        ADD_LIST_COD_SURCHARGE,
        
        /// <remarks/>
        ADD_LIST_NET_CHARGE,
        
        /// <remarks/>
        ADD_LIST_NET_FREIGHT,
        
        /// <remarks/>
        ADD_LIST_TOTAL_CUSTOMER_CHARGE,
        
        /// <remarks/>
        ADD_SUM_OF_ACCOUNT_NET_CHARGES,
        
        /// <remarks/>
        ADD_SUM_OF_ACCOUNT_NET_FREIGHT,
        
        /// <remarks/>
        ADD_SUM_OF_LIST_NET_CHARGES,
        
        /// <remarks/>
        ADD_SUM_OF_LIST_NET_FREIGHT,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CodCollectionType {
        
        /// <remarks/>
        ANY,
        
        /// <remarks/>
        CASH,
        
        /// <remarks/>
        GUARANTEED_FUNDS,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CodReturnReferenceIndicatorType {
        
        /// <remarks/>
        INVOICE,
        
        /// <remarks/>
        PO,
        
        /// <remarks/>
        REFERENCE,
        
        /// <remarks/>
        TRACKING,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CommitmentDelayType {
        
        /// <remarks/>
        HOLIDAY,
        
        /// <remarks/>
        NON_WORKDAY,
        
        /// <remarks/>
        NO_CITY_DELIVERY,
        
        /// <remarks/>
        NO_HOLD_AT_LOCATION,
        
        /// <remarks/>
        NO_LOCATION_DELIVERY,
        
        /// <remarks/>
        NO_SERVICE_AREA_DELIVERY,
        
        /// <remarks/>
        NO_SERVICE_AREA_SPECIAL_SERVICE_DELIVERY,
        
        /// <remarks/>
        NO_SPECIAL_SERVICE_DELIVERY,
        
        /// <remarks/>
        NO_ZIP_DELIVERY,
        
        /// <remarks/>
        WEEKEND,
        
        /// <remarks/>
        WEEKEND_SPECIAL,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CustomDeliveryWindowType {
        
        /// <remarks/>
        AFTER,
        
        /// <remarks/>
        BEFORE,
        
        /// <remarks/>
        BETWEEN,
        
        /// <remarks/>
        ON,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CustomLabelCoordinateUnits {
        
        /// <remarks/>
        MILS,
        
        /// <remarks/>
        PIXELS,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CustomerImageUsageType {
        
        /// <remarks/>
        LETTER_HEAD,
        
        /// <remarks/>
        SIGNATURE,
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/rate/v9")]
    public enum CustomerReferenceType {
        
        /// <remarks/>
        BILL_OF_LADING,
        
        /// <remarks/>
        CUSTOMER_REFERENCE,
        
        /// <remarks/>
        DEPARTMENT_NUMBER,
        
        /// <remarks/>
        ELECTRONIC_PRODUCT_CODE,
        
        /// <remarks/>
        INTRACOUNTRY_REGULATORY_REFERENCE,
        
        /// <remarks/>
        INVOICE_NUMBER,
        
        /// <remarks/>
        P_O_NUMBER,
        
        /// <remarks/>
        SHIPMENT_INTEGRITY,
        
        /// <remarks/>
        STORE_NUMBER,
    }
}
