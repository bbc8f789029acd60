using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class PrivateConnectionManager
    {
        /// <summary>
        /// The private vault is the vault shown.
        /// </summary>
        internal static bool IsCurrent => PrivateDataSource != null && DataSourceService.DataSource?.PrivateVaultMode == true;
    }
}
