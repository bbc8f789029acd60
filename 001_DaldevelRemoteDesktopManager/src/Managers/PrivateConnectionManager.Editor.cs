using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class PrivateConnectionManager
    {
        /// <summary>
        /// The private vault is the data source being worked on.
        /// </summary>
        internal static bool IsCurrent
        {
            get
            {
                var dataSource = DataSourceService.DataSource;
                return dataSource != null && (dataSource.PrivateVaultMode || (PrivateDataSource != null && dataSource == PrivateDataSource));
            }
        }

        /// <summary>
        /// The current data source has a private vault beside it.
        /// </summary>
        internal static bool IsSupported() => PrivateDataSource != null || DataSourceService.DataSource?.PrivateVaultDataSource != null;
    }
}
