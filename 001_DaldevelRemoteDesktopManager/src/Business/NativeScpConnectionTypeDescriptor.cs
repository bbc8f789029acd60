using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The SCP session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class NativeScpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public NativeScpConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_NativeScp, ConnectionType.NativeScp, SvgNames.FileExplorer)
        {
            SupportEmbedded = true;
            ConnectionCategory = ConnectionCategory.FileExplorer;
        }
    }
}
