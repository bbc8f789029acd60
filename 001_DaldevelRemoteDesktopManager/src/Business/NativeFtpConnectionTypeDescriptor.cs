using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The FTP (native) session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class NativeFtpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public NativeFtpConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_NativeFtp, ConnectionType.NativeFtp, SvgNames.FileExplorer)
        {
            SupportEmbedded = true;
            ConnectionCategory = ConnectionCategory.FileExplorer;
        }
    }
}
