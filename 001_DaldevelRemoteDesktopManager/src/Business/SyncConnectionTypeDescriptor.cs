using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The synchronizer type, whose kinds are the sync descriptors.
    /// </summary>
    public class SyncConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public SyncConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Sync, ConnectionType.Sync, SvgNames.Backup)
        {
        }
    }
}
