using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The X Window session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class XWindowConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public XWindowConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_XWindow, ConnectionType.XWindow, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
