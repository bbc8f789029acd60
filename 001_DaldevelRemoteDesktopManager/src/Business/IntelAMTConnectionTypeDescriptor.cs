using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Intel AMT session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class IntelAMTConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public IntelAMTConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_IntelAMT, ConnectionType.IntelAMT, SvgNames.RDM)
        {
            SupportEmbedded = true;
            SupportExternal = false;
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
