using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Whether the current data source works offline, and whether its settings allow it.
    /// </summary>
    static partial class OfflineManager
    {
        /// <summary>
        /// Set while the current data source is switching to its offline cache.
        /// </summary>
        internal static bool IsGoingOffline { get; set; }

        internal static bool IsOffline => DataSourceService.DataSource?.IsOffline ?? false;

        internal static string OfflineEngineType => DataSourceService.DataSource?.OfflineEngine.GetType().Name;

        internal static OfflineMode OfflineMode => DataSourceService.DataSource?.OfflineMode ?? OfflineMode.Disable;

        internal static bool AllowOffline(OfflineMode mode) => AllowOffline(DataSourceService.DataSource, mode);

        /// <summary>
        /// True when the data source can work offline and its offline mode is the standard one
        /// or <paramref name="mode"/>.
        /// </summary>
        internal static bool AllowOffline(BaseConnectionDataSource dataSource, OfflineMode mode)
        {
            if (dataSource == null || !dataSource.SupportOfflineMode || dataSource.OfflineMode == OfflineMode.Disable)
            {
                return false;
            }

            return dataSource.OfflineMode == OfflineMode.Standard || dataSource.OfflineMode == mode;
        }
    }
}
