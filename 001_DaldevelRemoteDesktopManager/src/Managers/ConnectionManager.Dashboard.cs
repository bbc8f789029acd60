using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class ConnectionManager
    {
        internal static bool IsReady => DataSourceService.IsReady;

        /// <summary>
        /// The entries of the current data source.
        /// </summary>
        internal static Connection[] Connections => EngineCurrencyManager.DataSourceEngine?.Connections ?? new Connection[0];
    }
}
