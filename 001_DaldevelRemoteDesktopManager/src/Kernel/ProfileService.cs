using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The profiler log: timings and load details, written beside the application log when the
    /// options ask for the most detailed log level. Logging <see cref="CLEAR"/> empties it.
    /// </summary>
    public static class ProfileService
    {
        public const string CLEAR = "[CLEAR]";

        private static readonly object FileLock = new object();

        public static bool IsEnabled => OptionService.Options.IsDebugLevel(DebugLevel.Profiler3);

        /// <summary>
        /// The profiler writes only to this computer.
        /// </summary>
        public static bool IsRemoteEnabled => false;

        public static string ProfilerFileName => Path.Combine(Path.GetDirectoryName(FileService.LogFileName), "Profiler.log");

        public static bool IsProfilerLevel(ProfilerLevel level) => IsEnabled;

        public static void LogDebug(string text, ProfilerLevel level) => LogDebug(text, level, false);

        public static void LogDebug(string text, ProfilerLevel level, bool indentMessage)
        {
            if (!IsProfilerLevel(level))
            {
                return;
            }

            lock (FileLock)
            {
                if (text == CLEAR)
                {
                    File.WriteAllText(ProfilerFileName, string.Empty);
                    return;
                }

                File.AppendAllText(ProfilerFileName, $"{DateTime.Now:HH:mm:ss.fff} [{level}] {(indentMessage ? "    " : string.Empty)}{text}{Environment.NewLine}");
            }
        }
    }
}
