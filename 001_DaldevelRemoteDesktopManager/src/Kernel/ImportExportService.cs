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
        /// The entries of the current data source an imported entry may already be: those named
        /// <paramref name="name"/> or on <paramref name="host"/> (case ignored), as "Folder\Name"
        /// joined with ", ". Empty when there are none.
        /// </summary>
        public static string ExistList(string name, string host)
        {
            var connections = EngineCurrencyManager.DataSourceEngine?.Connections;
            if (connections == null)
            {
                return string.Empty;
            }

            return string.Join(", ", connections
                .Where(connection => Matches(connection.Name, name) || Matches(connection.Host, host))
                .Select(connection => string.IsNullOrEmpty(connection.Group) ? connection.Name : connection.Group + "\\" + connection.Name));
        }

        private static bool Matches(string value, string wanted)
            => !string.IsNullOrWhiteSpace(wanted) && string.Equals(value, wanted, StringComparison.OrdinalIgnoreCase);
    }
}
