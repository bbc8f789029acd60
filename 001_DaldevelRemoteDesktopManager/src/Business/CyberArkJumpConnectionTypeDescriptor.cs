/*
 * Defines the CyberArk jump connection type. Its host, domain, user name and password are all kept
 * on the connection's CyberArkPSM settings, and host maps to CyberArkServer. The connector
 * descriptor adds nothing to its base class. The type turns off credentials, the credential
 * repository, external, embedded and open support. It enables the host repository only when
 * HostTypeManager reports it supported, and it is excluded from the free edition.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.CyberArkDashboard;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CyberArkJumpConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {

    }

    public class CyberArkJumpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CyberArkJumpConnectionTypeDescriptor() : base(BusinessResources.ConnectionType_CyberArkJump, ConnectionType.CyberArkJump, SvgNames.CyberArkJump)
        {
            SupportConnectionOverrides = true;
            SupportCredentialRepository = false;
            SupportCredentials = false;
            SupportExternal = false;
            SupportEmbedded = false;
            SupportOpen = false;
            SupportHostRepository = HostTypeManager.IsRepositorySupported;
            IsExcludedFromFree = true;
        }

        /// <summary>
        /// Host reads CyberArkServer rather than CyberArkPSM.Host, so the jump type and the PSM
        /// type keep their hosts in different fields of the same settings object.
        /// </summary>
        public override string GetHost(Connection connection)
        {
            return connection.CyberArkPSM.CyberArkServer;
        }

        public override void SetHost(Connection connection, string host)
        {
            connection.CyberArkPSM.CyberArkServer = host;
        }

        public override string GetHostDomain(Connection connection)
        {
            return connection.CyberArkPSM.Domain;
        }

        public override void SetHostDomain(Connection connection, string domain)
        {
            connection.CyberArkPSM.Domain = domain;
        }

        /// <summary>
        /// A null connection gives an empty string, but a null CyberArkPSM is not checked. The
        /// resolving flag has no effect.
        /// </summary>
        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            if (connection == null)
                return string.Empty;

            return connection.CyberArkPSM.Password;
        }

        /// <summary>
        /// Returns false when the connection or its CyberArkPSM settings are null. Otherwise it
        /// stores the password and returns true.
        /// </summary>
        public override bool SetHostPassword(Connection connection, string password)
        {
            if (connection?.CyberArkPSM == null)
                return false;

            connection.CyberArkPSM.Password = password;
            return true;
        }

        public override string GetHostUserName(Connection connection)
        {
            return connection.CyberArkPSM.Username;
        }

        public override void SetHostUserName(Connection connection, string userName)
        {
            connection.CyberArkPSM.Username = userName;
        }
    }
}
