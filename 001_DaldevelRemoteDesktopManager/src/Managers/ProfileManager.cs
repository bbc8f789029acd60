/*
 * Static facade over ProfileService for the profiler's enabled flags, its CLEAR value and debug
 * logging at a chosen ProfilerLevel.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class ProfileManager
    {
        internal static string CLEAR => ProfileService.CLEAR;

        internal static bool IsEnabled => ProfileService.IsEnabled;

        internal static bool IsRemoteEnabled => ProfileService.IsRemoteEnabled;

        internal static bool IsProfilerLevel(ProfilerLevel level)
            => ProfileService.IsProfilerLevel(level);

        /// <summary>
        /// This overload defaults level to ProfilerLevel.All, while the next one needs level and
        /// indentMessage given explicitly.
        /// </summary>
        internal static void LogDebug(string text, ProfilerLevel level = ProfilerLevel.All) => ProfileService.LogDebug(text, level);

        internal static void LogDebug(string text, ProfilerLevel level, bool indentMessage) => ProfileService.LogDebug(text, level, indentMessage);
    }
}
