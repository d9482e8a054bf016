/*
 * Validates a postal address through M3FedExService.ValidateAddress. The XML request is
 * deserialized, passed to the service, and the reply is serialized back into ResponseXml. TLS 1.2
 * is added to the process-wide protocols before the call. Errors become Code -1 with a prefixed
 * message, and a SOAP fault's detail XML is copied to Content.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using SelviNex.M3ServicesLib.M3FedEx;

namespace SelviNex.M3Services
{
    class ProviderXmlFedExAV : ProviderXml
    {
        #region "methods"
        public override ResultBase ProcessRequest(string m3ReqXml)
        {
            ResultVersion1 result = new ResultVersion1();
            ResponseXml = "";

            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                StringReader sr = new StringReader(m3ReqXml);
                XmlSerializer serializer = new XmlSerializer(typeof(M3FedExAVRequest));
                M3FedExAVRequest req = serializer.Deserialize(sr) as M3FedExAVRequest;

                // Only the first address line is logged. An empty AddressLines array throws here,
                // before the service is called, and is reported as Code -1.
                AppLog.WriteEntry(AppLog.EType.All, req.AddressToCheck.AddressLines[0], "ProviderXmlFedExAV.ProcessRequest");

                M3FedExAVResponse resp = new M3FedExService().ValidateAddress(req);

                // response to xml
                System.Text.StringBuilder respBuild = new System.Text.StringBuilder();
                StringWriter respWriter = new StringWriter(respBuild);
                XmlSerializer respSerialize = new XmlSerializer(typeof(M3FedExAVResponse));
                respSerialize.Serialize(respWriter, resp);

                ResponseXml = respBuild.ToString();
            }
            catch (Exception ex)
            {
                result.Code = -1;
                result.Message = String.Format("ProviderXmlFedExAV.ProcessRequest: {0}", ex.Message);
                if (ex is SoapException)
                {
                    SoapException soapException = (SoapException)ex;
                    if (soapException.Detail != null)
                    {
                        result.Content = soapException.Detail.InnerXml;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
