using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Azure Table Storage session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class AzureTableStorageConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AzureTableStorageConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_AzureTableStorage, ConnectionType.AzureTableStorage, SvgNames.AzureBlobStorage)
        {
            ConnectionCategory = ConnectionCategory.FileExplorer;
        }
    }
}
