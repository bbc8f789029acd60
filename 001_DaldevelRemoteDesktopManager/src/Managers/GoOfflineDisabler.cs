using System;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Keeps the current data source from going offline while it lives, e.g. while a connection
    /// is tested.
    /// </summary>
    public sealed class GoOfflineDisabler : IDisposable
    {
        private static int count;
        private bool disposed;

        public GoOfflineDisabler()
        {
            Interlocked.Increment(ref count);
        }

        /// <summary>
        /// True while some disabler lives.
        /// </summary>
        public static bool IsActive => Volatile.Read(ref count) > 0;

        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;
                Interlocked.Decrement(ref count);
            }
        }
    }
}
