using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Checks of the current data source.
    /// </summary>
    public static class DiagnosticService
    {
        /// <summary>
        /// The folder entries that repeat the path of an earlier one (compared without case):
        /// the ones to remove so each folder is kept once.
        /// </summary>
        public static IEnumerable<Connection> AnalyseDuplicateGroups()
        {
            var connections = DataSourceService.DataSource?.Engine.Connections ?? Array.Empty<Connection>();
            return connections
                .Where(c => c.ConnectionType == ConnectionType.Group)
                .GroupBy(c => c.GroupMain.Trim('\\'), StringComparer.CurrentCultureIgnoreCase)
                .SelectMany(group => group.Skip(1))
                .ToArray();
        }
    }
}
