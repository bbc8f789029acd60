using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Dropbox session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class DropBoxExplorerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DropBoxExplorerConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_DropBoxExplorer, ConnectionType.DropBoxExplorer, SvgNames.FileExplorer)
        {
            ConnectionCategory = ConnectionCategory.FileExplorer;
        }
    }
}
