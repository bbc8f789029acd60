/*
 * Lets callers in this namespace apply an override to an entry through one static call that hands
 * its arguments on unchanged.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static pass-through to ConnectionOverrideService.
    /// </summary>
    static class ConnectionOverrideManager
    {
        /// <summary>
        /// The entry is passed as is; ConnectionOverrideService decides what the override changes
        /// and whether variables get expanded.
        /// </summary>
        internal static void ApplyOverride(Connection connection, OverrideMode overrideMode, bool expandVariables)
            => ConnectionOverrideService.ApplyOverride(connection, overrideMode, expandVariables);
    }
}
