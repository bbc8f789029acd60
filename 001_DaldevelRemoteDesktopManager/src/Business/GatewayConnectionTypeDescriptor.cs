using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Gateway session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class GatewayConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public GatewayConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Gateway, ConnectionType.Gateway, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
