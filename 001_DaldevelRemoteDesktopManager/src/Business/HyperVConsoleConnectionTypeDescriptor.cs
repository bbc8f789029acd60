using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Hyper-V Console session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class HyperVConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public HyperVConsoleConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_HyperVConsole, ConnectionType.HyperVConsole, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
