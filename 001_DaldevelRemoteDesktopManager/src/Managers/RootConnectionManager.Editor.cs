using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class RootConnectionManager
    {
        /// <summary>
        /// The root entry of the current data source, which holds its settings; a blank root when
        /// the data source has none yet.
        /// </summary>
        internal static Connection RootConnection
            => DataSourceService.DataSource?.Engine.Connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.Root)
               ?? new Connection { ConnectionType = ConnectionType.Root };
    }
}
