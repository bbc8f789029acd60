using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The user's private vault: a data source of the user's own entries beside the current one.
    /// </summary>
    static partial class PrivateConnectionManager
    {
        internal static Connection[] Connections => PrivateDataSource?.Engine.Connections ?? new Connection[0];

        internal static ConnectionEngine Engine => PrivateDataSource?.Engine;

        internal static BaseConnectionDataSource PrivateDataSource { get; set; }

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

        internal static PrivateSearchStringResult FindConnectionIDByName(string name, ConnectionType connectionType)
            => PrivateConnectionService.FindConnectionIDByName(name, connectionType);
    }
}
