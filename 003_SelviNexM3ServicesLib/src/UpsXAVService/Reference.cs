namespace SelviNex.M3ServicesLib.UpsXAVService {
    using System;
    using System.CodeDom.Compiler;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [WebServiceBindingAttribute(Name="XAVBinding", Namespace="http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0")]
    public partial class XAVService : SoapHttpClientProtocol {

        /// <remarks/>
        public UPSSecurity UPSSecurityValue;

        /// <remarks/>
        [SoapHeaderAttribute("UPSSecurityValue")]
        [SoapDocumentMethodAttribute("http://onlinetools.ups.com/webservices/XAVBinding/v1.0", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElementAttribute("XAVResponse", Namespace="http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0")]
        public XAVResponse ProcessXAV([XmlElementAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0")] XAVRequest XAVRequest) {
            object[] results = this.Invoke("ProcessXAV", new object[] {
                        XAVRequest});
            return ((XAVResponse)(results[0]));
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
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0", AnonymousType=true)]
    public partial class XAVRequest {
        [XmlElementAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")] public RequestType Request { get; set; }
        public AddressKeyFormatType AddressKeyFormat { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0")]
    public partial class AddressKeyFormatType {
        public string ConsigneeName { get; set; }
        [XmlElementAttribute("AddressLine")] public string[] AddressLine { get; set; }
        public string PoliticalDivision2 { get; set; }
        public string PoliticalDivision1 { get; set; }
        public string PostcodePrimaryLow { get; set; }
        public string PostcodeExtendedLow { get; set; }
        public string CountryCode { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0", AnonymousType=true)]
    public partial class XAVResponse {
        [XmlElementAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")] public ResponseType Response { get; set; }
        [XmlElementAttribute("Candidate")] public CandidateType[] Candidate { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")]
    public partial class ResponseType {
        public CodeDescriptionType ResponseStatus { get; set; }
        [XmlElementAttribute("Alert")] public CodeDescriptionType[] Alert { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0")]
    public partial class CodeDescriptionType {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0")]
    public partial class CandidateType {
        public AddressClassificationType AddressClassification { get; set; }
        public AddressKeyFormatType AddressKeyFormat { get; set; }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0")]
    public partial class AddressClassificationType {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
