using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Apple Remote Desktop session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class AppleRemoteDesktopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AppleRemoteDesktopConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_AppleRemoteDesktop, ConnectionType.AppleRemoteDesktop, SvgNames.RDM)
        {
            SupportEmbedded = true;
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
