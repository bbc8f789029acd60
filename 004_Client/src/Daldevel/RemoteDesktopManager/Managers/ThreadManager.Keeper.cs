namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;

    /// <summary>
    /// Results from the GTK thread for the Keeper sign-in.
    /// </summary>
    internal static partial class ThreadManager
    {
        /// <summary>
        /// Runs the function on the GTK thread and returns its result; with
        /// <paramref name="catchErrors"/> an error is logged and the default value returned.
        /// </summary>
        internal static T InvokeAndReturn<T>(Func<T> func, bool catchErrors)
        {
            T result = default;
            Invoke(() => result = func(), catchErrors);
            return result;
        }
    }
}
