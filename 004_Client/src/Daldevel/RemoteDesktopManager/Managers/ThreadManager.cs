namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Runs work on the GTK thread or in the background. GTK may only be used from the thread
    /// that runs its loop; <see cref="Invoke"/> brings work there from any thread.
    /// </summary>
    internal static partial class ThreadManager
    {
        private static Thread gtkThread;

        /// <summary>
        /// True when a prompt can be shown from the current thread: on the GTK thread, or on any
        /// other thread while the GTK thread is there to run it.
        /// </summary>
        internal static bool CanPromptFromCurrentThread => gtkThread != null;

        private static bool IsGtkThread => Thread.CurrentThread == gtkThread;

        /// <summary>
        /// Makes the current thread the GTK thread. Called once at start, after GTK is set up.
        /// </summary>
        internal static void Initialize()
        {
            gtkThread = Thread.CurrentThread;
        }

        /// <summary>
        /// Runs the action on the GTK thread: at once when called there, else through the GTK
        /// loop. With <paramref name="wait"/> the call returns when the action has run, so its
        /// results can be read right after. With <paramref name="catchErrors"/> an error of the
        /// action is logged; without, it is thrown again to a waiting caller.
        /// </summary>
        internal static void Invoke(Action action, bool catchErrors = true, bool wait = true)
        {
            if (IsGtkThread)
            {
                Run(action, catchErrors);
                return;
            }

            if (!wait)
            {
                GLib.Idle.Add(() =>
                {
                    Run(action, true);
                    return false;
                });
                return;
            }

            Exception error = null;
            using var done = new ManualResetEventSlim();
            GLib.Idle.Add(() =>
            {
                try
                {
                    Run(action, catchErrors);
                }
                catch (Exception exception)
                {
                    error = exception;
                }
                finally
                {
                    done.Set();
                }

                return false;
            });
            done.Wait();
            if (error != null)
            {
                ExceptionDispatchInfo.Throw(error);
            }
        }

        /// <summary>
        /// Runs the function on the GTK thread and returns its result.
        /// </summary>
        internal static T InvokeAndReturn<T>(Func<T> func)
        {
            T result = default;
            Invoke(() => result = func(), false);
            return result;
        }

        /// <summary>
        /// Runs the action on a background thread; an error of the action is logged.
        /// </summary>
        internal static void Execute(Action action)
        {
            Task.Run(() => Run(action, true));
        }

        private static void Run(Action action, bool catchErrors)
        {
            if (!catchErrors)
            {
                action();
                return;
            }

            try
            {
                action();
            }
            catch (Exception exception)
            {
                LogManager.LogError(exception);
            }
        }
    }
}
