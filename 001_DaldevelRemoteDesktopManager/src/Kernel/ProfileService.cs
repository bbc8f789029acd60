using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The profiler: timings and load details written to the application log, up to the chosen
    /// level, when the log is at the profiler level.
    /// </summary>
    public static class ProfileService
    {
        /// <summary>
        /// The line that marks where a new profile starts.
        /// </summary>
        public const string CLEAR = "----------";

        public static bool IsEnabled => LogService.DebugLevel >= DebugLevel.Profiler3;

        /// <summary>
        /// The profiler writes only to the local log.
        /// </summary>
        public static bool IsRemoteEnabled => false;

        public static ProfilerLevel Level { get; set; } = ProfilerLevel.Debug;

        public static bool IsProfilerLevel(ProfilerLevel level) => IsEnabled && level <= Level;

        public static void LogDebug(string text, ProfilerLevel level) => LogDebug(text, level, false);

        public static void LogDebug(string text, ProfilerLevel level, bool indentMessage)
        {
            if (IsProfilerLevel(level))
            {
                LogService.LogDebug("[Profiler] " + (indentMessage ? "  " : string.Empty) + text, DebugLevel.Profiler3);
            }
        }
    }
}
