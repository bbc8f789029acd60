using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The private vaults opened beside the data sources.
    /// </summary>
    static class PrivateConnectionManager
    {
        /// <summary>
        /// Closes the private vault of the current data source, so none outlives the list of data
        /// sources it came from.
        /// </summary>
        internal static void ClearDataSources()
        {
            var dataSource = DataSourceService.DataSource;

            if (dataSource?.PrivateVaultDataSource == null)
            {
                return;
            }

            dataSource.PrivateVaultDataSource.Dispose();
            dataSource.PrivateVaultDataSource = null;
        }
    }
}
