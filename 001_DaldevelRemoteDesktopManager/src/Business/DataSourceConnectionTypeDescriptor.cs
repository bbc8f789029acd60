using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Data Source session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class DataSourceConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DataSourceConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_DataSource, ConnectionType.DataSource, SvgNames.Vault)
        {
            SupportCredentials = false;
        }
    }
}
