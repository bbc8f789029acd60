using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The HP Remote Graphics Software session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class HpRGSConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public HpRGSConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_HpRGS, ConnectionType.HpRGS, SvgNames.RDM)
        {
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}
