using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Windows Virtual PC session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class WindowsVirtualPCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public WindowsVirtualPCConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_WindowsVirtualPC, ConnectionType.WindowsVirtualPC, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
