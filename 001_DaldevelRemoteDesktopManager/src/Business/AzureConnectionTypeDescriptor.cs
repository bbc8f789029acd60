using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Azure session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class AzureConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AzureConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Azure, ConnectionType.Azure, SvgNames.AzureBlobStorage)
        {
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
