using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Google Drive session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class GoogleDriveConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public GoogleDriveConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_GoogleDrive, ConnectionType.GoogleDrive, SvgNames.FileExplorer)
        {
            SupportEmbedded = true;
            SupportExternal = false;
            ConnectionCategory = ConnectionCategory.FileExplorer;
        }
    }
}
