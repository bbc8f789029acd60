using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class PrivateConnectionManager
    {
        /// <summary>
        /// The data source the program works on is a private vault.
        /// </summary>
        internal static bool IsCurrent => DataSourceService.DataSource?.PrivateVaultMode ?? false;
    }
}
