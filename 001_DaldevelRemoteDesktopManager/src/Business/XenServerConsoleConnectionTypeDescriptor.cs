using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The XenServer Console session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class XenServerConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public XenServerConsoleConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_XenServerConsole, ConnectionType.XenServerConsole, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
