/*
 * Sends key strings through SendKeys.Send to a test window holding an entry, then checks both the
 * key events the window saw and the entry's text. The window must be mapped and focused first, and
 * each of those is awaited with SpinWait for up to ten seconds, because the keys go to whichever
 * window has focus. DebugLevel is raised to Info around the sends so an unknown key is written to
 * the log, and the finally block restores it and disposes the window.
 */
namespace Client.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Options;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Xunit;

    [Collection("Gtk")]
    public class SendKeysTests
    {
        private readonly GtkProgram program;

        public SendKeysTests(GtkProgram program) => this.program = program;

        [Fact]
        public void SendPressesAndReleasesTheNamedKeyInTheFocusedWindowAndOnlyLogsAnUnknownOne()
        {
            var events = new List<string>();
            Gtk.Window window = null;
            Gtk.Entry entry = null;
            this.program.Run(() =>
            {
                entry = new Gtk.Entry { Text = "abc" };
                window = new Gtk.Window("SendKeys");
                window.Add(entry);
                // ConnectBefore makes these handlers run before the entry's own handling, so they
                // see the events before the entry consumes them.
                window.KeyPressEvent += [GLib.ConnectBefore] (sender, args) => events.Add("press " + args.Event.Key);
                window.KeyReleaseEvent += [GLib.ConnectBefore] (sender, args) => events.Add("release " + args.Event.Key);
                window.ShowAll();
            });
            var options = (Option)OptionService.Options;
            var level = options.DebugLevel;
            try
            {
                Assert.True(SpinWait.SpinUntil(() => this.program.Run(() => !window.Window.State.HasFlag(Gdk.WindowState.Withdrawn)), 10000));
                this.program.Run(() =>
                {
                    window.Present();
                    entry.GrabFocus();
                    // Places the cursor at the end of the text, so the backspace removes the last
                    // character and turns abc into ab.
                    entry.Position = -1;
                });
                Assert.True(SpinWait.SpinUntil(() => this.program.Run(() => window.HasToplevelFocus), 10000));

                options.DebugLevel = DebugLevel.Info;
                // An unknown key name is only logged, so the single press and release expected
                // come from the backspace alone.
                SendKeys.Send("{NOSUCHKEY}");
                SendKeys.Send("{BS}");

                // Events arrive asynchronously; a count of two means the BackSpace press and
                // release have both been seen.
                Assert.True(SpinWait.SpinUntil(() => this.program.Run(() => events.Count >= 2), 10000));
                Assert.Equal("ab", this.program.Run(() => entry.Text));
                Assert.Equal(new[] { "press BackSpace", "release BackSpace" }, this.program.Run(() => events.ToArray()));
                Assert.Contains("Unsupported key code: {NOSUCHKEY}", File.ReadAllText(FileService.LogFileName));
            }
            finally
            {
                options.DebugLevel = level;
                this.program.Run(window.Dispose);
            }
        }
    }
}
