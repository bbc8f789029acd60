using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Import and export of entries.
    /// </summary>
    public static class ImportExportService
    {
        /// <summary>
        /// The entries of the current data source an imported entry may already be: those on one
        /// of the hosts (case ignored), as "Folder\Name" joined with ", ". Empty when there are
        /// none.
        /// </summary>
        public static string ExistList(params string[] hosts)
        {
            var connections = EngineCurrencyManager.DataSourceEngine?.Connections;
            if (connections == null)
            {
                return string.Empty;
            }

            return string.Join(", ", connections
                .Where(connection => hosts.Any(host => !string.IsNullOrWhiteSpace(host) && string.Equals(connection.Host, host, StringComparison.OrdinalIgnoreCase)))
                .Select(connection => string.IsNullOrEmpty(connection.Group) ? connection.Name : connection.Group + "\\" + connection.Name));
        }
    }
}
