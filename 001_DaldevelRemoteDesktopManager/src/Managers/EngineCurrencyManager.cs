using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The engines the program works on.
    /// </summary>
    static partial class EngineCurrencyManager
    {
        /// <summary>
        /// The engine of the current data source.
        /// </summary>
        internal static ConnectionEngine DataSourceEngine => DataSourceService.DataSource?.Engine;
    }
}
