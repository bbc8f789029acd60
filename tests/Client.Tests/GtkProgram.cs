/*
 * Runs the whole client inside the test process so that UI tests can drive real windows. The
 * constructor points HOME and the XDG config and data folders at a new temporary folder. It starts
 * Program.Main on a background thread and waits up to 60 seconds for UIManager.FrmMain to be set.
 * Run queues a delegate on the GTK main loop with Application.Invoke, blocks until it finishes,
 * and rethrows any exception on the calling thread.
 */
namespace Client.Tests
{
    using System;
    using System.IO;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;

    /// <summary>
    /// Starts the program as a user does, through Program.Main on a thread of its own, in a new
    /// home folder. GTK tests run their GTK calls on that thread through <see cref="Run{T}"/>.
    /// </summary>
    public sealed class GtkProgram : IDisposable
    {
        private readonly Thread thread;

        public GtkProgram()
        {
            this.Home = Directory.CreateTempSubdirectory("client-tests").FullName;
            // These are set before the program starts, so anything it resolves from these
            // variables points under Home.
            Environment.SetEnvironmentVariable("HOME", this.Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(this.Home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(this.Home, ".local", "share"));

            // As a background thread, a GTK loop that never quits does not keep the process alive.
            this.thread = new Thread(() => Program.Main(Array.Empty<string>())) { IsBackground = true };
            this.thread.Start();
            if (!SpinWait.SpinUntil(() => UIManager.FrmMain != null, TimeSpan.FromSeconds(60)))
            {
                throw new TimeoutException("The main window did not open.");
            }
        }

        public string Home { get; }

        public T Run<T>(Func<T> func)
        {
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Gtk.Application.Invoke((sender, args) =>
            {
                // Incremented on the GTK thread just before each delegate runs.
                Ui.Generation++;
                try
                {
                    result = func();
                }
                catch (Exception exception)
                {
                    error = exception;
                }
                finally
                {
                    // Set in finally so that the waiting thread is released even when func throws.
                    done.Set();
                }
            });
            // An unanswered modal dialog stops the queued delegate from finishing, so the wait
            // gives up after two minutes instead of hanging.
            if (!done.Wait(TimeSpan.FromMinutes(2)))
            {
                throw new TimeoutException("The GTK thread did not answer: a dialog may be waiting for a user.");
            }

            if (error != null)
            {
                // Rethrows with the original stack trace, so a failed assertion inside the
                // delegate points to where it happened.
                ExceptionDispatchInfo.Throw(error);
            }

            return result;
        }

        public void Run(Action action) => this.Run(() => { action(); return true; });

        public void Dispose()
        {
            // Quit is queued through Run so that it runs on the GTK thread; the join waits at most
            // 30 seconds.
            this.Run(Gtk.Application.Quit);
            this.thread.Join(TimeSpan.FromSeconds(30));
        }
    }

    /// <summary>
    /// Every class marked Collection("Gtk") shares one GtkProgram, and these classes run one after
    /// another because the program and its environment variables are process-wide.
    /// </summary>
    [CollectionDefinition("Gtk", DisableParallelization = true)]
    public class GtkCollection : ICollectionFixture<GtkProgram>
    {
    }
}
