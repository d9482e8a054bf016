/*
 * Sends one e-mail over SMTP from an XML request. The request is deserialized, a MailMessage is
 * built from its sender, subject, body and comma-separated recipient and attachment lists, and an
 * SmtpClient created from the request's server, port and credentials delivers it. The HTML-body
 * and SSL flags are on only for the exact string "Y"; any other value turns them off. Every
 * failure, from parsing to delivery, is caught and returned as Code -1 with the exception text,
 * and ResponseText is only cleared.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Xml.Serialization;

namespace SelviNex.M3Services
{
    class ProviderXmlEmail : Provider
    {
        #region "methods"
        public override ResultBase ProcessRequest(string reqXml)
        {
            ResultVersion1 result = new ResultVersion1();
            ResponseText = "";

            try
            {
                // OR-ing in TLS 1.2 keeps whatever protocols are already enabled and adds TLS 1.2
                // for the SMTP connection; the setting stays in force for the whole process.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                StringReader sr = new StringReader(reqXml);
                XmlSerializer serializer = new XmlSerializer(typeof(M3EmailRequest));
                M3EmailRequest req = serializer.Deserialize(sr) as M3EmailRequest;

                AppLog.WriteEntry(AppLog.EType.All, req.Server, String.Format("ProviderXmlEmail.ProcessRequest: {0}", req.Server));

                using (MailMessage mailMessage = new MailMessage())
                {
                    mailMessage.From = new MailAddress(req.From);
                    mailMessage.Subject = req.Subject;
                    mailMessage.Body = req.Body;

                    if (req.Html == "Y")
                    {
                        mailMessage.IsBodyHtml = true;
                    }
                    else
                    {
                        mailMessage.IsBodyHtml = false;
                    }

                    // add tos
                    if (req.To != "")
                    {
                        // Pieces are not trimmed. MailAddressCollection.Add parses each one, and a
                        // malformed or empty piece, for example from a trailing comma, throws and
                        // ends the send through the catch.
                        foreach (string addr in req.To.Split(','))
                        {
                            mailMessage.To.Add(addr);
                        }
                    }

                    // add ccs
                    if (req.Cc != "")
                    {
                        foreach (string addr in req.Cc.Split(','))
                        {
                            mailMessage.CC.Add(addr);
                        }
                    }

                    // add bccs
                    if (req.Bcc != "")
                    {
                        foreach (string addr in req.Bcc.Split(','))
                        {
                            mailMessage.Bcc.Add(addr);
                        }
                    }

                    // add attachments
                    if (req.Attachment != "")
                    {
                        foreach (string path in req.Attachment.Split(','))
                        {
                            // The Attachment constructor opens each path as a file, so a missing
                            // file fails the whole request before anything is sent.
                            mailMessage.Attachments.Add(new Attachment(path));
                        }
                    }

                    // Int32.Parse throws on a non-numeric port, which is reported through the
                    // catch like any other failure.
                    using (SmtpClient smtp = new SmtpClient(req.Server, Int32.Parse(req.Port)))
                    {
                        smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = new NetworkCredential(req.User, req.Password);

                        if (req.Secure == "Y")
                        {
                            smtp.EnableSsl = true;
                        }
                        else
                        {
                            smtp.EnableSsl = false;
                        }

                        smtp.Send(mailMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                result.Code = -1;
                result.Message = String.Format("ProviderXmlEmail.ProcessRequest: {0}", ex.Message);
            }
            return result;
        }
        #endregion
    }
}
