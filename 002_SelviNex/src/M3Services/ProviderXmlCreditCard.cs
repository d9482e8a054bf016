/*
 * Turns an XML credit-card request into a typed request, runs the transaction through
 * M3CreditCardService and stores the reply, serialized back to XML, in ResponseXml. Failures are
 * not thrown to the caller: they come back as a result with Code -1 and a prefixed message, plus
 * the SOAP fault detail when the remote service raised one.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using SelviNex.M3ServicesLib.M3CreditCard;

namespace SelviNex.M3Services
{
    class ProviderXmlCreditCard : ProviderXml
    {
        #region "methods"
        public override ResultBase ProcessRequest(string m3ReqXml)
        {
            ResultVersion1 result = new ResultVersion1();
            // Cleared first so that a failed call leaves an empty reply rather than text from an
            // earlier request on this instance.
            ResponseXml = "";

            try
            {
                StringReader sr = new StringReader(m3ReqXml);
                XmlSerializer serializer = new XmlSerializer(typeof(M3CreditCardRequest));
                M3CreditCardRequest req = serializer.Deserialize(sr) as M3CreditCardRequest;
                M3CreditCardResponse resp = new M3CreditCardService().DoTransaction(req);

                // response to xml
                System.Text.StringBuilder respBuild = new System.Text.StringBuilder();
                StringWriter respWriter = new StringWriter(respBuild);
                XmlSerializer respSerialize = new XmlSerializer(typeof(M3CreditCardResponse));
                respSerialize.Serialize(respWriter, resp);

                ResponseXml = respBuild.ToString();
            }
            catch (Exception ex)
            {
                result.Code = -1;
                result.Message = String.Format("ProviderXmlCreditCard.ProcessRequest: {0}", ex.Message);
                if (ex is SoapException)
                {
                    SoapException soapException = (SoapException)ex;
                    if (soapException.Detail != null)
                    {
                        // The InnerXml of the fault's Detail element carries the service's
                        // structured error, passed back through Content beside the message.
                        result.Content = soapException.Detail.InnerXml;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
