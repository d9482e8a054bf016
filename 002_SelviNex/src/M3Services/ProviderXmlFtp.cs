/*
 * Performs one file-transfer operation against an FTP or SFTP server through the WinSCP .NET
 * library, as described by an XML request. Host, port, credentials, key paths and fingerprints
 * come from the request. Each passes through Decode, which restores characters written as ~name~
 * tokens; then a session is opened and the Method string picks the action. Fields that hold
 * several paths or commands separate entries with "|", and each entry is handled in turn.
 * FileExists answers Y or N in ResponseText, and any exception becomes Code -1.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Web.Script.Serialization;

namespace SelviNex.M3Services
{
    internal class ProviderXmlFtp : Provider
    {
        #region "methods"
        #region VERSION 1

        // version 1

        // ftp methods
        private enum M3FtpMethod
        {
            None,
            CreateDirectory,
            ExecuteCommand,
            FileExists,
            GetFiles,
            MoveFile,
            PutFiles,
            RemoveFiles
        }
        #endregion

        /// <summary>
        /// get m3 request
        /// </summary>
        /// <param name="reqXml"></param>
        /// <returns></returns>
        public override ResultBase ProcessRequest(string reqXml)
        {
            ResultVersion1 result = new ResultVersion1();
            ResponseText = "";

            try
            {
                StringReader sr = new StringReader(reqXml);
                XmlSerializer serializer = new XmlSerializer(typeof(M3FtpRequest));
                M3FtpRequest req = serializer.Deserialize(sr) as M3FtpRequest;

                AppLog.WriteEntry(AppLog.EType.All, req.Method, String.Format("ProviderXmlFtp.ProcessRequest: {0}", req.Method));

                // initialize ftp
                WinSCP.SessionOptions sessionOptions = new WinSCP.SessionOptions();
                sessionOptions.HostName = Decode(req.HostName);
                // int.Parse throws on a missing or non-numeric port, which fails the request
                // before any connection is made.
                sessionOptions.PortNumber = int.Parse(req.PortNumber);
                if (!string.IsNullOrWhiteSpace(req.UserName))
                {
                    sessionOptions.UserName = Decode(req.UserName);
                }
                if (!string.IsNullOrWhiteSpace(req.Password))
                {
                    sessionOptions.Password = Decode(req.Password);
                }
                if (!string.IsNullOrWhiteSpace(req.SshPrivateKeyPath))
                {
                    sessionOptions.SshPrivateKeyPath = Decode(req.SshPrivateKeyPath);
                }
                if (!string.IsNullOrWhiteSpace(req.PrivateKeyPassPhrase))
                {
                    sessionOptions.PrivateKeyPassphrase = Decode(req.PrivateKeyPassPhrase);
                }
                // "Y" selects SFTP and anything else plain FTP, which the TLS fingerprint block
                // below can turn into explicit FTPS.
                if (req.Secure == "Y")
                {
                    sessionOptions.Protocol = WinSCP.Protocol.Sftp;
                }
                else
                {
                    sessionOptions.Protocol = WinSCP.Protocol.Ftp;
                }

                if (req.AcceptCertificate == "Y")
                {
                    // With AcceptCertificate "Y", an accept-any flag is set only for a host check
                    // that has no fingerprint supplied; a fingerprint that is supplied is still
                    // pinned below.
                    sessionOptions.GiveUpSecurityAndAcceptAnySshHostKey = string.IsNullOrWhiteSpace(req.SshFingerprint);
                    sessionOptions.GiveUpSecurityAndAcceptAnyTlsHostCertificate = string.IsNullOrWhiteSpace(req.TlsFingerprint);
                }

                // https://winscp.net/eng/docs/fingerprint
                
                if (!string.IsNullOrWhiteSpace(req.SshFingerprint))
                {
                    sessionOptions.SshHostKeyFingerprint = Decode(req.SshFingerprint);
                    // For SFTP, the SSH host key fingerprint is pinned and FTP-level TLS is set to
                    // none.
                    sessionOptions.FtpSecure = WinSCP.FtpSecure.None;
                }

                if (!string.IsNullOrWhiteSpace(req.TlsFingerprint))
                {
                    sessionOptions.TlsHostCertificateFingerprint = Decode(req.TlsFingerprint);
                    // A TLS fingerprint switches FTP to explicit TLS and pins the server
                    // certificate. If both fingerprints are given, this block runs last, so
                    // FtpSecure ends as Explicit.
                    sessionOptions.FtpSecure = WinSCP.FtpSecure.Explicit;
                }

                using (WinSCP.Session session = new WinSCP.Session())
                {
                    // connect
                    session.Open(sessionOptions);

                    // Separates entries in RemotePath, LocalPath and Command; for example,
                    // "a.txt|b.txt" with RemoveFiles removes two files.
                    char fileSep = '|';

                    // execute method
                    string methodName = req.Method;
                    M3FtpMethod method;
                    // Enum.IsDefined guards Enum.Parse, so an unknown or differently cased name
                    // becomes None and reaches the not-implemented branch instead of throwing.
                    if (Enum.IsDefined(typeof(M3FtpMethod), methodName))
                    {
                        method = (M3FtpMethod)Enum.Parse(typeof(M3FtpMethod), methodName);
                    }
                    else
                    {
                        method = M3FtpMethod.None;
                    }

                    switch (method)
                    {
                        case M3FtpMethod.CreateDirectory:
                            {
                                string[] dirs = req.RemotePath.Split(fileSep);
                                for (int d = 0; d < dirs.Length; d++)
                                {
                                    session.CreateDirectory(Decode(dirs[d]));
                                }
                            }
                            break;

                        case M3FtpMethod.ExecuteCommand:
                            {
                                string[] cmds = req.Command.Split(fileSep);
                                for (int c = 0; c < cmds.Length; c++)
                                {
                                    // Check throws if the command reports failure, so a failing
                                    // command stops the remaining ones and fails the request.
                                    session.ExecuteCommand(Decode(cmds[c])).Check();
                                }
                            }
                            break;

                        case M3FtpMethod.FileExists:
                            if (session.FileExists(Decode(req.RemotePath)))
                            {
                                ResponseText = "Y";
                            }
                            else
                            {
                                ResponseText = "N";
                            }
                            break;

                        case M3FtpMethod.GetFiles:
                            {
                                string[] rpths = req.RemotePath.Split(fileSep);
                                for (int rp = 0; rp < rpths.Length; rp++)
                                {
                                    // Each remote path is downloaded into the single LocalPath
                                    // without removing the source. Check throws on the first
                                    // failed transfer, so later paths are skipped.
                                    session.GetFiles(Decode(rpths[rp]), Decode(req.LocalPath), false, null).Check();
                                }
                            }
                            break;

                        case M3FtpMethod.MoveFile:
                            {
                                string[] files= req.RemotePath.Split(fileSep);
                                // RemotePath must hold "origin|destination". A value with no "|"
                                // throws IndexOutOfRangeException, reported as Code -1, and any
                                // entries after the second are ignored.
                                string origin = Decode(files[0]);
                                string destin = Decode(files[1]);
                                session.MoveFile(origin, destin);
                            }
                            break;

                        case M3FtpMethod.PutFiles:
                            {
                                string[] lpths = req.LocalPath.Split(fileSep);
                                for (int lp = 0; lp < lpths.Length; lp++)
                                {
                                    // Works like GetFiles in reverse: each local path is uploaded
                                    // into the single RemotePath without deleting the source.
                                    session.PutFiles(Decode(lpths[lp]), Decode(req.RemotePath), false, null).Check();
                                }
                            }
                            break;

                        case M3FtpMethod.RemoveFiles:
                            {
                                string[] rpths = req.RemotePath.Split(fileSep);
                                for (int rp = 0; rp < rpths.Length; rp++)
                                {
                                    // Each entry is removed separately, and Check stops at the
                                    // first failure, leaving later entries in place.
                                    session.RemoveFiles(Decode(rpths[rp])).Check();
                                }
                            }
                            break;

                        default:
                            result.Code = -1;
                            result.Message = String.Format("ProviderXmlFtp.ProcessRequest: {0} method not implemented", methodName);
                            break;
                    }

                    session.Dispose();
                }
            }
            catch (Exception ex)
            {
                result.Code = -1;
                result.Message = String.Format("ProviderXmlFtp.ProcessRequest: {0}", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Turns tokens back into XML-special characters; for example, "a~ampersand~b" becomes
        /// "a&amp;b". A null text would throw, which is why optional fields are checked with
        /// IsNullOrWhiteSpace before they are decoded.
        /// </summary>
        private string Decode(string text)
        {
            return text.Replace("~ampersand~", "&").Replace("~greaterthan~", ">").Replace("~lessthan~", "<").Replace("~quote~", "\"").Replace("~apostrophy~", "\'");
        }
        #endregion
    }
}
