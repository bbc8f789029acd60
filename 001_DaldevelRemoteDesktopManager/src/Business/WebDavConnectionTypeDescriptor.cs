using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The WebDAV session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class WebDavConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public WebDavConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_WebDav, ConnectionType.WebDav, SvgNames.Web)
        {
            SupportEmbedded = true;
            ConnectionCategory = ConnectionCategory.FileExplorer;
        }
    }
}
