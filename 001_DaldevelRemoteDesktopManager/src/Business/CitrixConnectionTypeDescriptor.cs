using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Citrix ICA/HDX session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class CitrixConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CitrixConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Citrix, ConnectionType.Citrix, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
