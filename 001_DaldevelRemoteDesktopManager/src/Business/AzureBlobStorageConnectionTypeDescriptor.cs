/*
 * Describes the Azure Blob Storage connection type: its display name, type value and icon,
 * embedding support, the file explorer category and its search keywords.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AzureBlobStorageConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AzureBlobStorageConnectionTypeDescriptor() : base(
            BusinessResources.ConnectionType_AzureBlobStorage, ConnectionType.AzureBlobStorage, Managers.SvgNames.AzureBlobStorage)
        {
            this.SupportEmbedded = true;
            this.ConnectionCategory = ConnectionCategory.FileExplorer;
        }
        /// <summary>
        /// Builds a new array on every read, so changing one result does not affect later reads.
        /// </summary>
        public override string[] Keywords => new string[]
        {
            "AZURE",
            "BLOB",
            "STORAGE"
        };
    }
}
