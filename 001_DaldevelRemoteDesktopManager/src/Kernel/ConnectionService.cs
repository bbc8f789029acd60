using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The current data source and its settings.
    /// </summary>
    public static class ConnectionService
    {
        public static BaseConnectionDataSource DataSource => DataSourceService.DataSource;

        public static DataSourceSettings DataSourceSettings => DataSourceService.DataSourceSettings;
    }
}
