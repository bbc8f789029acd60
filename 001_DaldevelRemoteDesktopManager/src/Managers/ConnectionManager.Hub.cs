using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class ConnectionManager
    {

        /// <summary>
        /// Copies of the entries with new IDs; the shortcuts among them follow the new IDs of the
        /// entries they stand for. <paramref name="oldIdsToNewIds"/> maps each old ID to its new
        /// one.
        /// </summary>
        internal static Connection[] ChangeConnectionsIDs(Connection[] connections, out Dictionary<string, string> oldIdsToNewIds)
        {
            var map = new Dictionary<string, string>();
            var copies = connections.Select(connection =>
            {
                var copy = connection.Copy();
                copy.ID = Guid.NewGuid();
                map[connection.ID.ToString()] = copy.ID.ToString();
                return copy;
            }).ToArray();

            foreach (var copy in copies.Where(c => c.ConnectionType == ConnectionType.Shortcut && c.Shortcut.SourceID != null))
            {
                var source = map.Keys.FirstOrDefault(k => string.Equals(k, copy.Shortcut.SourceID, StringComparison.OrdinalIgnoreCase));
                if (source != null)
                {
                    copy.Shortcut.SourceID = map[source];
                }
            }

            oldIdsToNewIds = map;
            return copies;
        }

        /// <summary>
        /// A folder entry for the folder path <paramref name="group"/>: named after its last level.
        /// </summary>
        internal static Connection CreateGroupConnection(string group)
            => new Connection
            {
                ConnectionType = ConnectionType.Group,
                Group = group,
                Name = (group ?? string.Empty).Split('\\').Last(),
            };

        /// <summary>
        /// The password the entry signs in with.
        /// </summary>
        internal static string ExtractPassword(Connection connection, bool resolving)
            => ConnectionTypeManager.GetHostPassword(connection, resolving);
    }
}
