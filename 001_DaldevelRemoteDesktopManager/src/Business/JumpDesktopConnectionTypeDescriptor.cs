using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Jump Desktop session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class JumpDesktopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public JumpDesktopConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_JumpDesktop, ConnectionType.JumpDesktop, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
