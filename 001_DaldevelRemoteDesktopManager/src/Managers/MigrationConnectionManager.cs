/*
 * Static pass-through exposing MigrationConnectionService's migration actions and its data source
 * migration, returning the service's bool for the given engine.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class MigrationConnectionManager
    {
        internal static MigrateConnectionAction[] Actions => MigrationConnectionService.Actions;

        internal static bool MigrateDataSource(ConnectionEngine engine) => MigrationConnectionService.MigrateDataSource(engine);
    }
}
