using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Database session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class DatabaseConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DatabaseConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Database, ConnectionType.Database, SvgNames.Vault)
        {
            ConnectionCategory = ConnectionCategory.Management;
        }
    }
}
