using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Dell iDRAC session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class IDracConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public IDracConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_IDrac, ConnectionType.IDrac, SvgNames.RDM)
        {
            SupportEmbedded = true;
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
