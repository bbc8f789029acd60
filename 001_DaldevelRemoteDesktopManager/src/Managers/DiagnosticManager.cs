/*
 * Static pass-through that returns DiagnosticService's duplicate-group analysis, a sequence of
 * connections, unchanged.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class DiagnosticManager
    {
        internal static IEnumerable<Connection> AnalyseDuplicateGroups()
            => DiagnosticService.AnalyseDuplicateGroups();
    }
}
