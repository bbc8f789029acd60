/*
 * Defines the CyberArk PSM connection type with an empty connector descriptor. Its type descriptor
 * opens embedded only, uses neither credentials nor the credential repository, and is excluded
 * from the free edition.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.CyberArkDashboard;
using Daldevel.RemoteDesktopManager.Business.Editors;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CyberArkPSMConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {

    }

    public class CyberArkPSMConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CyberArkPSMConnectionTypeDescriptor() : base(BusinessResources.ConnectionType_CyberArkPSM, ConnectionType.CyberArkPSM, SvgNames.CyberArkPSM)
        {
            SupportConnectionOverrides = true;
            SupportCredentialRepository = false;
            SupportCredentials = false;
            SupportExternal = false;
            SupportEmbedded = true;
            // Host repository support is read from HostTypeManager once, when the descriptor is
            // constructed.
            SupportHostRepository = HostTypeManager.IsRepositorySupported;
            IsExcludedFromFree = true;
        }

        /// <summary>
        /// Only the host is mapped, to CyberArkPSM.Host. User name, password and domain are left to
        /// the base descriptor.
        /// </summary>
        public override string GetHost(Connection connection)
        {
            return connection.CyberArkPSM.Host;
        }

        public override void SetHost(Connection connection, string host)
        {
            connection.CyberArkPSM.Host = host;
        }
    }
}
