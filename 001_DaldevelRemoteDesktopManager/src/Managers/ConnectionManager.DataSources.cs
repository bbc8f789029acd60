using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class ConnectionManager
    {
        /// <summary>
        /// A new entry of the type. No default template of a type is kept in this program, so
        /// <paramref name="applyDefaultTemplate"/> has none to apply.
        /// </summary>
        internal static Connection CreateConnectionInstance(ConnectionType connectionType, bool applyDefaultTemplate)
            => new Connection { ConnectionType = connectionType };

        /// <summary>
        /// Forgets the cache marks of the data source's entries (the current data source's when
        /// null), so the next load reads them all.
        /// </summary>
        internal static void ResetCache(BaseConnectionDataSource dataSource)
            => (dataSource ?? DataSource)?.ResetConnectionCache();
    }
}
