using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class GroupConnectionTypeManager
    {
        /// <summary>
        /// The folder entries the entry stands under in the current data source, from its own
        /// folder up to the top one, then the root entry when <paramref name="includeRoot"/> is
        /// set. Folders that have no entry of their own are skipped.
        /// </summary>
        internal static Connection[] GetInheritedGroups(Connection connection, bool includeRoot)
        {
            var connections = EngineCurrencyManager.DataSourceEngine?.Connections ?? new Connection[0];
            var folders = connections.Where(c => c.ConnectionType == ConnectionType.Group && c.ID != connection.ID).ToList();
            var result = new List<Connection>();
            var path = (connection.GroupMain ?? string.Empty).Trim('\\');

            // A folder entry stands in its own path: its parents start one level up.
            if (connection.ConnectionType == ConnectionType.Group)
            {
                path = path.Contains('\\') ? path.Substring(0, path.LastIndexOf('\\')) : string.Empty;
            }

            while (path.Length > 0)
            {
                var folder = folders.FirstOrDefault(f => string.Equals(f.GroupMain.Trim('\\'), path, StringComparison.CurrentCultureIgnoreCase));
                if (folder != null)
                {
                    result.Add(folder);
                }

                path = path.Contains('\\') ? path.Substring(0, path.LastIndexOf('\\')) : string.Empty;
            }

            var root = connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.Root);
            if (includeRoot && root != null && connection.ConnectionType != ConnectionType.Root)
            {
                result.Add(root);
            }

            return result.ToArray();
        }
    }
}
