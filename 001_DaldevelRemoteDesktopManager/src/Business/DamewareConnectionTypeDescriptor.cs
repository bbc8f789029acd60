using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Dameware Mini Remote Control session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class DamewareConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DamewareConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Dameware, ConnectionType.Dameware, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
