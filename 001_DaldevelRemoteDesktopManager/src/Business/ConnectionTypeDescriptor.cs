using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A type of session entry: what it supports, and where its host, credentials, port and
    /// private key live in the entry. By default they are the entry's own host fields; types that
    /// keep them in their own settings override the Get/Set members.
    /// </summary>
    public class ConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public ConnectionTypeDescriptor(string name, ConnectionType connectionType, string svgName)
            : base(name, connectionType, null, null, svgName)
        {
            this.SupportExternal = true;
            this.SupportOpen = true;
            this.SupportCredentials = true;
            this.SupportConnectionOverrides = true;
        }

        public ConnectionCategory ConnectionCategory { get; set; }

        public ConnectionRemoteConnectionCategory ConnectionSubCategory { get; set; }

        public virtual string[] ConnectionSubTypeValues => new string[0];

        public ConnectionType ConnectionType
        {
            get => (ConnectionType)this.TypeValue;
            set => this.TypeValue = value;
        }

        public virtual string DefaultOS => "Windows";

        /// <summary>
        /// A type the Free edition does not offer.
        /// </summary>
        public bool IsExcludedFromFree { get; set; }

        public bool SupportBatchEdit { get; set; }

        public bool SupportBuiltIn { get; set; }

        public bool SupportConnectionOverrides { get; set; }

        public bool SupportCredentialRepository { get; set; }

        public bool SupportCredentials { get; set; }

        public string[] SupportedApplications { get; set; } = new string[0];

        public bool SupportEmbedded { get; set; }

        public bool SupportExternal { get; set; }

        public bool SupportHostRepository { get; set; }

        public ConnectionLogCloseMode SupportLogCloseEmbedded { get; set; }

        public ConnectionLogCloseMode SupportLogCloseExternal { get; set; }

        public bool SupportNetworkScan { get; set; }

        public bool SupportNoCredentialLogon { get; set; }

        public bool SupportOpen { get; set; }

        public bool SupportPreConnect { get; set; }

        public bool SupportPrivateKey { get; set; }

        public bool SupportSessionRecording { get; set; }

        /// <summary>
        /// The host and the credentials of the entry as XML; the password only when it may be
        /// revealed and <paramref name="allowPassword"/> is set.
        /// </summary>
        public virtual string ExportToXml(Connection connection, bool allowPassword)
        {
            var builder = new StringBuilder();
            ExportXmlManager.AddXmlNode(builder, "Host", this.GetHost(connection), true);
            if (this.SupportCredentials)
            {
                builder.AppendLine("<Credential>");
                ExportXmlManager.AddXmlNode(builder, "UserName", this.GetHostUserName(connection), true);
                ExportXmlManager.AddXmlNode(builder, "Domain", this.GetHostDomain(connection), true);
                if (allowPassword && !SecurityManager.RevealPasswordDisabled && SecurityManager.AllowRevealPassword(connection, false))
                {
                    ExportXmlManager.AddXmlNode(builder, "Password", this.GetHostPassword(connection, false), true);
                }

                builder.AppendLine("</Credential>");
            }

            this.ExportToXmlCustom(connection, builder);
            return builder.ToString();
        }

        public virtual string[] GetCsvColumns(Connection connection)
        {
            var result = new List<string> { "Host", "Port", "CredentialUserName", "CredentialDomain", "CredentialPassword" };
            this.GetCsvColumnsCustom(connection, result);
            return result.ToArray();
        }

        public virtual string[] GetCsvValues(Connection connection, bool allowPassword)
        {
            var port = this.GetHostPort(connection);
            var password = allowPassword && !SecurityManager.RevealPasswordDisabled && SecurityManager.AllowRevealPassword(connection, false)
                ? this.GetHostPassword(connection, false)
                : string.Empty;
            return new[]
            {
                this.GetHost(connection),
                port > 0 ? port.ToString(CultureInfo.InvariantCulture) : string.Empty,
                this.GetHostUserName(connection),
                this.GetHostDomain(connection),
                password,
            };
        }

        public virtual int GetDefaultPort(Connection connection) => -1;

        public virtual string GetHost(Connection connection) => connection.Host;

        public virtual string GetHostDomain(Connection connection) => connection.HostDomain;

        /// <summary>
        /// The host as the user typed it, with any port or path.
        /// </summary>
        public virtual string GetHostFull(Connection connection) => this.GetHostWithPort(connection);

        public virtual string GetHostPassword(Connection connection, bool resolving = true) => connection.HostPassword;

        public virtual int GetHostPort(Connection connection) => connection.HostPort;

        public virtual string GetHostUserName(Connection connection) => connection.HostUserName;

        /// <summary>
        /// "host:port", or the host alone when the port is not set.
        /// </summary>
        public virtual string GetHostWithPort(Connection connection)
        {
            var port = this.GetHostPort(connection);
            return port > 0 ? this.GetHost(connection) + ":" + port.ToString(CultureInfo.InvariantCulture) : this.GetHost(connection);
        }

        /// <summary>
        /// What the session program is given to connect to.
        /// </summary>
        public virtual string GetParameter(Connection connection) => this.GetHostWithPort(connection);

        public virtual DataPrivateKey GetPrivateKey(Connection connection) => null;

        public virtual string GetSvgName(string connectionSubType) => this.SvgName;

        public virtual string GetUrl(Connection connection) => null;

        public virtual bool IsOfType(ConnectionType connectionType, string connectionSubType)
            => this.ConnectionType == connectionType && StringUtils.AreCaseInsensitiveEquals(StringUtils.NullToEmpty(this.SubType), StringUtils.NullToEmpty(connectionSubType));

        public override bool IsOfType(object connectionType, string connectionSubType)
            => connectionType is ConnectionType type && this.IsOfType(type, connectionSubType);

        /// <summary>
        /// Makes the private key the entry points to available to the session, before it opens.
        /// </summary>
        public virtual void PreparePrivateKey(Connection connection)
        {
        }

        public virtual void SetHost(Connection connection, string host) => connection.Host = host;

        public virtual void SetHostDomain(Connection connection, string domain) => connection.HostDomain = domain;

        public virtual void SetHostFull(Connection connection, string host) => this.SetHostWithPort(connection, host);

        /// <summary>
        /// False when the type could not keep the password.
        /// </summary>
        public virtual bool SetHostPassword(Connection connection, string password)
        {
            connection.HostPassword = password;
            return true;
        }

        public virtual void SetHostPort(Connection connection, int port) => connection.HostPort = port;

        public virtual void SetHostUserName(Connection connection, string userName) => connection.HostUserName = userName;

        /// <summary>
        /// Takes "host:port" apart; without a port the port is left as it is.
        /// </summary>
        public virtual void SetHostWithPort(Connection connection, string host)
        {
            this.SetHost(connection, BusinessManager.HelperService.TrimPort(host));
            var port = BusinessManager.HelperService.ExtractPort(host, -1);
            if (port >= 0)
            {
                this.SetHostPort(connection, port);
            }
        }

        public virtual void SetPrivateKey(Connection connection, DataPrivateKey dataPrivateKey)
        {
        }

        protected virtual void ExportToXmlCustom(Connection connection, StringBuilder builder)
        {
        }

        protected virtual void GetCsvColumnsCustom(Connection connection, List<string> columns)
        {
        }
    }
}
