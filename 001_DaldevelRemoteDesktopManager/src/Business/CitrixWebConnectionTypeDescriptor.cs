using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Citrix Web session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class CitrixWebConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CitrixWebConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_CitrixWeb, ConnectionType.CitrixWeb, SvgNames.Web)
        {
            SupportEmbedded = true;
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
