using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The HP iLO session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class ILOConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ILOConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_ILO, ConnectionType.ILO, SvgNames.RDM)
        {
            SupportEmbedded = true;
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
