using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Brings the entries of a data source to the current data version, which is the number of
    /// migration steps; the version reached is kept on the root entry.
    /// </summary>
    public static class MigrationConnectionService
    {
        /// <summary>
        /// The migration steps, in order. The entries are written in the form they describe, so
        /// there is none yet: a data source is at version 0.
        /// </summary>
        public static MigrateConnectionAction[] Actions { get; } = Array.Empty<MigrateConnectionAction>();

        /// <summary>
        /// Runs the steps the data source has not gone through on each entry and saves the
        /// changed ones; a data source without a root entry gets one at the current version.
        /// True when something was written.
        /// </summary>
        public static bool MigrateDataSource(ConnectionEngine engine)
        {
            var root = engine.Connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.Root);
            if (root == null)
            {
                root = new Connection { ConnectionType = ConnectionType.Root, Name = engine.DataSource.Name };
                root.Root.DataVersion = Actions.Length;
                engine.DataSource.SaveConnection(root);
                engine.InternalConnectionList.Add(root);
                return true;
            }

            if (root.Root.DataVersion >= Actions.Length)
            {
                return false;
            }

            foreach (var action in Actions.Skip(root.Root.DataVersion))
            {
                foreach (var connection in engine.Connections.Where(c => c != root && action(c)))
                {
                    engine.DataSource.SaveConnection(connection);
                }
            }

            root.Root.DataVersion = Actions.Length;
            engine.DataSource.SaveConnection(root);
            return true;
        }
    }
}
