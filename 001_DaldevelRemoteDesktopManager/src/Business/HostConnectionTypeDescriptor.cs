using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Host session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class HostConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public HostConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Host, ConnectionType.Host, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.OS;
        }
    }
}
