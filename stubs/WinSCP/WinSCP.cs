// Replacement for the WinSCP .NET assembly members that ProviderXmlFtp calls (the original drives
// WinSCP.exe, a Windows program). It is not the vendor's library: only the called members, doing
// the real work over FluentFTP (FTP, FTPS) and SSH.NET (SFTP, commands over SSH). Source paths of
// GetFiles, PutFiles and RemoveFiles may hold * and ? in their file name; a target ending in a
// slash, or naming an existing directory, receives the files under their own names. Check()
// throws the first failure of an operation. The SSH host key is checked against
// SshHostKeyFingerprint unless GiveUpSecurityAndAcceptAnySshHostKey is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using FluentFTP;
using Renci.SshNet;

namespace WinSCP
{
    public enum Protocol { Sftp, Scp, Ftp }

    public enum FtpSecure { None, Implicit, Explicit }

    public class SessionOptions
    {
        public Protocol Protocol { get; set; }
        public string HostName { get; set; } = "";
        public int PortNumber { get; set; }
        public string UserName { get; set; } = "";
        public string Password { get; set; } = "";
        public string SshPrivateKeyPath { get; set; } = "";
        public string PrivateKeyPassphrase { get; set; } = "";
        public string SshHostKeyFingerprint { get; set; } = "";
        public string TlsHostCertificateFingerprint { get; set; } = "";
        public bool GiveUpSecurityAndAcceptAnySshHostKey { get; set; }
        public bool GiveUpSecurityAndAcceptAnyTlsHostCertificate { get; set; }
        public FtpSecure FtpSecure { get; set; }
    }

    /// <summary>
    /// This class carries no settings and the transfer methods ignore it, unlike WinSCP, where it
    /// sets the transfer mode, file mask and similar options.
    /// </summary>
    public class TransferOptions
    {
    }

    /// <summary>The outcome of an operation: the failures met on its way.</summary>
    public class OperationResultBase
    {
        /// <summary>
        /// Failures here are the plain exceptions of FluentFTP, SSH.NET and System.IO, not the
        /// SessionRemoteException that WinSCP reports. A catch for that type will not see them when
        /// Check() throws.
        /// </summary>
        public List<Exception> Failures { get; } = new List<Exception>();

        public bool IsSuccess { get { return Failures.Count == 0; } }

        public void Check()
        {
            if (!IsSuccess)
            {
                throw Failures[0];
            }
        }
    }

    public class Session : IDisposable
    {
        private SessionOptions _options;
        private FtpClient _ftp;
        private SftpClient _sftp;
        private ConnectionInfo _sshConnection;

        public void Open(SessionOptions sessionOptions)
        {
            _options = sessionOptions;
            // Any protocol other than Ftp, Scp included, is served over SFTP, while WinSCP speaks
            // the SCP protocol for Scp.
            if (sessionOptions.Protocol == Protocol.Ftp)
            {
                // Port 21 is the default even for implicit TLS, while WinSCP defaults to 990 in
                // that case.
                _ftp = new FtpClient(sessionOptions.HostName, sessionOptions.UserName, sessionOptions.Password, sessionOptions.PortNumber > 0 ? sessionOptions.PortNumber : 21);
                _ftp.Config.EncryptionMode = sessionOptions.FtpSecure == FtpSecure.Implicit ? FtpEncryptionMode.Implicit
                    : sessionOptions.FtpSecure == FtpSecure.Explicit ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None;
                _ftp.ValidateCertificate += (control, e) =>
                {
                    e.Accept = sessionOptions.GiveUpSecurityAndAcceptAnyTlsHostCertificate || e.PolicyErrors == System.Net.Security.SslPolicyErrors.None
                        || SameFingerprint(sessionOptions.TlsHostCertificateFingerprint, e.Certificate.GetCertHash());
                };
                _ftp.Connect();
            }
            else
            {
                var methods = new List<AuthenticationMethod>();
                if (sessionOptions.SshPrivateKeyPath != "")
                {
                    methods.Add(new PrivateKeyAuthenticationMethod(sessionOptions.UserName, new PrivateKeyFile(sessionOptions.SshPrivateKeyPath, sessionOptions.PrivateKeyPassphrase == "" ? null : sessionOptions.PrivateKeyPassphrase)));
                }
                methods.Add(new PasswordAuthenticationMethod(sessionOptions.UserName, sessionOptions.Password));
                _sshConnection = new ConnectionInfo(sessionOptions.HostName, sessionOptions.PortNumber > 0 ? sessionOptions.PortNumber : 22, sessionOptions.UserName, methods.ToArray());
                _sftp = new SftpClient(_sshConnection);
                _sftp.HostKeyReceived += CheckHostKey;
                _sftp.Connect();
            }
        }

        private void CheckHostKey(object sender, Renci.SshNet.Common.HostKeyEventArgs e)
        {
            e.CanTrust = _options.GiveUpSecurityAndAcceptAnySshHostKey
                || SameFingerprint(_options.SshHostKeyFingerprint, MD5.Create().ComputeHash(e.HostKey))
                || _options.SshHostKeyFingerprint.Split(' ').Last().TrimEnd('=') == e.FingerPrintSHA256;
        }

        /// <summary>A fingerprint given as hex bytes ("ab:cd:..." or "abcd...") or as base64.</summary>
        private static bool SameFingerprint(string fingerprint, byte[] hash)
        {
            string given = (fingerprint ?? "").Split(' ').Last();
            string hex = BitConverter.ToString(hash).Replace("-", "");
            return given != "" && (given.Replace(":", "").Replace("-", "").Equals(hex, StringComparison.OrdinalIgnoreCase)
                || given.TrimEnd('=') == Convert.ToBase64String(hash).TrimEnd('='));
        }

        public void CreateDirectory(string path)
        {
            if (_ftp != null)
            {
                _ftp.CreateDirectory(path);
            }
            else
            {
                _sftp.CreateDirectory(path);
            }
        }

        /// <summary>A raw command over FTP, a shell command over SSH; a failure is a Check() failure.</summary>
        public OperationResultBase ExecuteCommand(string command)
        {
            var result = new OperationResultBase();
            if (_ftp != null)
            {
                FtpReply reply = _ftp.Execute(command);
                if (!reply.Success)
                {
                    result.Failures.Add(new InvalidOperationException(string.Format("{0}: {1} {2}", command, reply.Code, reply.Message)));
                }
            }
            else
            {
                using (var ssh = new SshClient(_sshConnection))
                {
                    ssh.HostKeyReceived += CheckHostKey;
                    ssh.Connect();
                    SshCommand run = ssh.RunCommand(command);
                    if (run.ExitStatus != 0)
                    {
                        result.Failures.Add(new InvalidOperationException(string.Format("{0}: exit {1} {2}", command, run.ExitStatus, run.Error)));
                    }
                }
            }
            return result;
        }

        public bool FileExists(string path)
        {
            return _ftp != null ? _ftp.FileExists(path) || _ftp.DirectoryExists(path) : _sftp.Exists(path);
        }

        public OperationResultBase GetFiles(string remotePath, string localPath, bool remove, TransferOptions options)
        {
            return ForEachFile(RemoteMatches(remotePath), remotePath, remote =>
            {
                string local = Target(localPath, RemoteName(remote), Directory.Exists(localPath));
                if (_ftp != null)
                {
                    if (_ftp.DownloadFile(local, remote) != FtpStatus.Success) throw new IOException("Cannot download " + remote);
                }
                else
                {
                    using (Stream file = File.Create(local)) _sftp.DownloadFile(remote, file);
                }
                if (remove) Remove(remote);
            });
        }

        public OperationResultBase PutFiles(string localPath, string remotePath, bool remove, TransferOptions options)
        {
            string directory = Path.GetDirectoryName(localPath);
            string[] matches = HasMask(localPath) && Directory.Exists(directory)
                ? Directory.GetFiles(directory, Path.GetFileName(localPath))
                : File.Exists(localPath) ? new[] { localPath } : new string[0];
            bool remoteIsDirectory = _ftp != null ? _ftp.DirectoryExists(remotePath) : _sftp.Exists(remotePath) && _sftp.GetAttributes(remotePath).IsDirectory;
            return ForEachFile(matches, localPath, local =>
            {
                string remote = Target(remotePath, Path.GetFileName(local), remoteIsDirectory).Replace('\\', '/');
                if (_ftp != null)
                {
                    if (_ftp.UploadFile(local, remote) != FtpStatus.Success) throw new IOException("Cannot upload " + local);
                }
                else
                {
                    using (Stream file = File.OpenRead(local)) _sftp.UploadFile(file, remote, true);
                }
                if (remove) File.Delete(local);
            });
        }

        public void MoveFile(string sourcePath, string targetPath)
        {
            if (_ftp != null)
            {
                if (!_ftp.MoveFile(sourcePath, targetPath)) throw new IOException("Cannot move " + sourcePath);
            }
            else
            {
                _sftp.RenameFile(sourcePath, targetPath);
            }
        }

        public OperationResultBase RemoveFiles(string path)
        {
            return ForEachFile(RemoteMatches(path), path, Remove);
        }

        private void Remove(string remote)
        {
            if (_ftp != null)
            {
                if (_ftp.DirectoryExists(remote)) _ftp.DeleteDirectory(remote); else _ftp.DeleteFile(remote);
            }
            else
            {
                if (_sftp.GetAttributes(remote).IsDirectory) _sftp.DeleteDirectory(remote); else _sftp.DeleteFile(remote);
            }
        }

        private static bool HasMask(string path)
        {
            return Path.GetFileName(path).IndexOfAny(new[] { '*', '?' }) >= 0;
        }

        private static string RemoteName(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>The target for one file: a directory target takes the file's own name.</summary>
        private static string Target(string target, string name, bool isDirectory)
        {
            if (isDirectory || target.EndsWith("/") || target.EndsWith("\\") || HasMask(target))
            {
                string directory = HasMask(target) ? target.Substring(0, target.Length - RemoteName(target.Replace('\\', '/')).Length) : target;
                return directory.TrimEnd('/', '\\') + (target.Contains("\\") && !target.Contains("/") ? "\\" : "/") + name;
            }
            return target;
        }

        /// <summary>The remote paths a source names: the files its mask matches, or the path itself.</summary>
        private string[] RemoteMatches(string remotePath)
        {
            if (!HasMask(remotePath))
            {
                return FileExists(remotePath) ? new[] { remotePath } : new string[0];
            }
            string directory = remotePath.Substring(0, remotePath.LastIndexOf('/') + 1);
            var mask = new Regex("^" + Regex.Escape(RemoteName(remotePath)).Replace("\\*", ".*").Replace("\\?", ".") + "$");
            // A mask is matched against files only and directories are left out, unlike WinSCP,
            // where a mask also selects directories.
            IEnumerable<string> names = _ftp != null
                ? _ftp.GetListing(directory == "" ? "." : directory).Where(i => i.Type == FtpObjectType.File).Select(i => i.Name)
                : _sftp.ListDirectory(directory == "" ? "." : directory).Where(f => f.IsRegularFile).Select(f => f.Name);
            return names.Where(n => mask.IsMatch(n)).Select(n => directory + n).ToArray();
        }

        private static OperationResultBase ForEachFile(string[] paths, string source, Action<string> action)
        {
            var result = new OperationResultBase();
            if (paths.Length == 0)
            {
                result.Failures.Add(new FileNotFoundException("No file matches " + source));
            }
            foreach (string path in paths)
            {
                try
                {
                    action(path);
                }
                catch (Exception ex)
                {
                    result.Failures.Add(ex);
                }
            }
            return result;
        }

        public void Dispose()
        {
            if (_ftp != null) _ftp.Dispose();
            if (_sftp != null) _sftp.Dispose();
            _ftp = null;
            _sftp = null;
        }
    }
}
