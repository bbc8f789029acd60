using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Looks for faults in the entries of the current data source.
    /// </summary>
    public static class DiagnosticService
    {
        /// <summary>
        /// The surplus folders: each folder entry after the first with the same path, ignoring case.
        /// </summary>
        public static IEnumerable<Connection> AnalyseDuplicateGroups()
        {
            var connections = DataSourceService.DataSource?.Engine.Connections ?? Array.Empty<Connection>();

            return connections
                .Where(c => c.ConnectionType == ConnectionType.Group)
                .GroupBy(c => c.Group, StringComparer.OrdinalIgnoreCase)
                .SelectMany(g => g.Skip(1))
                .ToList();
        }
    }
}
