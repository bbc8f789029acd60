using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Google Cloud session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class GoogleCloudConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public GoogleCloudConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_GoogleCloud, ConnectionType.GoogleCloud, SvgNames.Web)
        {
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
