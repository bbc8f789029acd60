using System;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Times a step for the profiler log. It may be paused and run again to add up the parts of a
    /// step; when disposed it logs the time under its parent's indent.
    /// </summary>
    public sealed class DebugStopwatch : IDisposable
    {
        private readonly Stopwatch stopwatch = new Stopwatch();

        internal DebugStopwatch(string name, DebugStopwatch parent, bool start)
        {
            this.Name = name;
            this.Parent = parent;
            this.Depth = parent == null ? DebugStopwatchManager.Depth : parent.Depth + 1;

            if (start)
            {
                this.Run();
            }
        }

        public int Depth { get; }

        public TimeSpan Elapsed => this.stopwatch.Elapsed;

        public string Name { get; }

        public DebugStopwatch Parent { get; }

        public void Dispose()
        {
            this.stopwatch.Stop();
            DebugStopwatchManager.Release(this);
        }

        public void Pause() => this.stopwatch.Stop();

        public void Run() => this.stopwatch.Start();
    }
}
