using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The entries of the current data source.
    /// </summary>
    static partial class ConnectionManager
    {
        internal static BaseConnectionDataSource DataSource => DataSourceService.DataSource;

        /// <summary>
        /// The order of the entry list: by folder, then by name, ignoring case.
        /// </summary>
        internal static int SortConnection(Connection x, Connection y)
        {
            var result = string.Compare(x.Group, y.Group, StringComparison.CurrentCultureIgnoreCase);
            return result != 0 ? result : string.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        internal static bool IsReadyOrOffline => DataSourceService.IsReadyOrOffline;

        /// <summary>
        /// Reads the settings of the current data source again.
        /// </summary>
        internal static void RefreshDataSourceSettings()
        {
            DataSourceService.DataSourceSettings = DataSource?.GetDataSourceSettings() ?? new DataSourceSettings();
        }

        /// <summary>
        /// The settings of the current data source, as last read.
        /// </summary>
        internal static DataSourceSettings DataSourceSettings => DataSourceService.DataSourceSettings;

        /// <summary>
        /// The comment the user gives for viewing a password; none is asked for.
        /// </summary>
        internal static OpenSessionComment GetMessagePasswordViewed(Connection connection) => null;
    }
}
