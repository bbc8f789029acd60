using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The host repository: hosts kept once on the server and used by many entries.
    /// </summary>
    static class HostTypeManager
    {
        /// <summary>
        /// Only the server data source keeps hosts.
        /// </summary>
        internal static bool IsRepositorySupported => DataSourceService.DataSource?.DataSourceType == DataSourceType.RemoteDesktopManagerServer;
    }
}
