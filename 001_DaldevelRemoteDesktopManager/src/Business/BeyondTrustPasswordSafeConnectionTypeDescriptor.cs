/*
 * Describes the BeyondTrust Password Safe connection type and maps the generic host, domain, user
 * name and password accessors onto the entry's BeyondTrustPasswordSafeConsole settings. The host
 * is read and written directly. Domain, user name and password are reached by casting those
 * settings to WebConnection.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BeyondTrustPasswordSafeConnectionTypeDescriptor : ConnectionTypeDescriptor
    {

        public BeyondTrustPasswordSafeConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_BeyondTrustPasswordSafe, ConnectionType.BeyondTrustPasswordSafe, Managers.SvgNames.BeyondTrustPasswordSafe)
        {
            this.SupportConnectionOverrides = true;
            this.SupportCredentialRepository = true;
            this.SupportCredentials = true;
            this.IsExcludedFromFree = true;
            // The value of HostTypeManager.IsRepositorySupported is copied once, when the
            // descriptor is constructed.
            this.SupportHostRepository = HostTypeManager.IsRepositorySupported;
        }

        public override string GetHost(Connection connection) => connection.BeyondTrustPasswordSafeConsole.Host;

        /// <summary>
        /// These cast-based accessors expect a non-null connection whose settings are a
        /// WebConnection; the cast throws otherwise.
        /// </summary>
        public override string GetHostDomain(Connection connection) => ((WebConnection)connection.BeyondTrustPasswordSafeConsole).Domain;

        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            // A null connection yields an empty string rather than null. The resolving flag has no
            // effect in this method.
            if (connection == null)
                return string.Empty;
            
            return ((WebConnection)connection.BeyondTrustPasswordSafeConsole).Password;
        }

        public override string GetHostUserName(Connection connection) => ((WebConnection)connection.BeyondTrustPasswordSafeConsole).UserName;

        public override void SetHost(Connection connection, string host) => connection.BeyondTrustPasswordSafeConsole.Host = host;

        public override void SetHostDomain(Connection connection, string domain) => ((WebConnection)connection.BeyondTrustPasswordSafeConsole).Domain = domain;

        public override bool SetHostPassword(Connection connection, string password)
        {
            // Returns false without writing anything when the connection or its settings are
            // missing, and true once the password has been stored.
            if (connection?.BeyondTrustPasswordSafeConsole == null)
                return false;
            ((WebConnection)connection.BeyondTrustPasswordSafeConsole).Password = password;
            
            return true;
        }

        public override void SetHostUserName(Connection connection, string userName) => ((WebConnection)connection.BeyondTrustPasswordSafeConsole).UserName = userName;
    }
}
