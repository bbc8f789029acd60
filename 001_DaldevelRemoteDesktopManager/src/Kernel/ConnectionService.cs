using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The data source entries are read from and saved to, with its shared settings.
    /// </summary>
    public static class ConnectionService
    {
        public static BaseConnectionDataSource DataSource => DataSourceService.DataSource;

        public static DataSourceSettings DataSourceSettings => DataSourceService.DataSourceSettings;
    }
}
