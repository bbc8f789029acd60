using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The folders of entries. A folder entry's group is its own path, "A\B" for folder B in A.
    /// </summary>
    static class GroupConnectionManager
    {
        /// <summary>
        /// The folder entries of each level of the folder path <paramref name="group"/>, the top
        /// first: those of the engine, else new folders marked virtual (implied by the path, not
        /// saved). For a folder (<paramref name="isFolder"/>) the path is its own, and its last
        /// level is the folder itself, left out. With <paramref name="addToEngine"/> the virtual
        /// folders are added to the engine.
        /// </summary>
        internal static IEnumerable<Connection> SplitInGroupConnections(ConnectionEngine engine, string group, bool addToEngine, bool isFolder)
        {
            var result = new List<Connection>();
            if (string.IsNullOrEmpty(group))
            {
                return result;
            }

            var levels = group.Split('\\');
            var count = isFolder ? levels.Length - 1 : levels.Length;
            var folders = engine?.Connections.Where(c => c.ConnectionType == ConnectionType.Group).ToArray() ?? Array.Empty<Connection>();

            for (var i = 1; i <= count; i++)
            {
                var path = string.Join("\\", levels.Take(i));
                var folder = folders.FirstOrDefault(c => string.Equals(c.GroupMain, path, StringComparison.OrdinalIgnoreCase));
                if (folder == null)
                {
                    folder = ConnectionManager.CreateGroupConnection(path);
                    folder.GroupDetails.IsVirtual = true;
                    if (addToEngine)
                    {
                        engine?.InternalConnectionList.Add(folder);
                    }
                }

                result.Add(folder);
            }

            return result;
        }
    }
}
