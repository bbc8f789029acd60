using System;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Makes the stopwatches of the profiler. Those made without a parent nest by thread, so the
    /// log shows each step indented under the step it is part of.
    /// </summary>
    static class DebugStopwatchManager
    {
        private static readonly ThreadLocal<int> depth = new ThreadLocal<int>();

        internal static int Depth => depth.Value;

        internal static DebugStopwatch Create(string name) => Create(name, null, true, true);

        /// <summary>
        /// A started stopwatch for a step of the profiler's <paramref name="level"/>; every step is
        /// logged at the debug level.
        /// </summary>
        internal static DebugStopwatch Create(string name, bool nest, ProfilerLevel level) => Create(name, null, true, nest);

        /// <summary>
        /// A stopwatch started at once when <paramref name="start"/>; with <paramref name="nest"/>
        /// the steps made after it on this thread are indented under it until it is disposed.
        /// </summary>
        internal static DebugStopwatch Create(string name, DebugStopwatch parent, bool start, bool nest)
        {
            var stopwatch = new DebugStopwatch(name, parent, start);

            if (nest && parent == null)
            {
                depth.Value++;
            }

            return stopwatch;
        }

        internal static string IndentMessage(string format, params object[] args)
            => new string(' ', depth.Value * 2) + string.Format(format, args);

        internal static void Release(DebugStopwatch stopwatch)
        {
            if (stopwatch.Parent == null && stopwatch.Depth < depth.Value)
            {
                depth.Value = stopwatch.Depth;
            }

            if (ProfileManager.IsEnabled)
            {
                ProfileManager.LogDebug(new string(' ', stopwatch.Depth * 2) + $"{stopwatch.Name}: {stopwatch.Elapsed.TotalMilliseconds:0} ms", ProfilerLevel.Debug);
            }
        }
    }
}
