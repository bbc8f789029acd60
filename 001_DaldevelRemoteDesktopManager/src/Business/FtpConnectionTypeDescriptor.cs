using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The FTP session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class FtpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public FtpConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Ftp, ConnectionType.Ftp, SvgNames.FileExplorer)
        {
            ConnectionCategory = ConnectionCategory.FileExplorer;
        }

        public override int GetDefaultPort(Connection connection) => 21;
    }
}
