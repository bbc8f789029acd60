using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Remote Desktop (RDP) session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class RDPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public RDPConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_RDP, ConnectionType.RDPConfigured, SvgNames.RDM)
        {
            SupportEmbedded = true;
            SupportPreConnect = true;
            SupportBatchEdit = true;
            SupportCredentialRepository = true;
            SupportNetworkScan = true;
            SupportSessionRecording = true;
            ConnectionCategory = ConnectionCategory.Remote;
            IsGeneral = true;
        }

        public override int GetDefaultPort(Connection connection) => 3389;
    }
}
