using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class RepositoryManager
    {
        /// <summary>
        /// The data source holds several vaults.
        /// </summary>
        internal static bool IsSupported => DataSourceService.DataSource?.Security.IsRepositorySupported ?? false;

        /// <summary>
        /// No vault is open: the data source has vaults and none is chosen yet.
        /// </summary>
        internal static bool IsLocked => IsSupported && DataSourceService.DataSource.Repository == null && string.IsNullOrEmpty(DataSourceService.DataSource.RepositoryID);
    }
}
