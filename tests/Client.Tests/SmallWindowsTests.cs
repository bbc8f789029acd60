namespace Client.Tests
{
    using System.IO;
    using System.Linq;
    using Client.Views.Controls;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;
    using Button = global::Gtk.Button;
    using CheckButton = global::Gtk.CheckButton;
    using FlowBox = global::Gtk.FlowBox;
    using ResponseType = global::Gtk.ResponseType;
    using TextView = global::Gtk.TextView;

    [Collection("Gtk")]
    public class SmallWindowsTests
    {
        private readonly GtkProgram program;

        public SmallWindowsTests(GtkProgram program) => this.program = program;

        [Fact]
        public void ViewLogWindowShowsCopiesAndClearsTheLog()
        {
            var file = Path.Combine(this.program.Home, "application.log");
            File.WriteAllText(file, "first\nsecond\n");
            this.program.Run(() =>
            {
                var window = new ViewLogWindow(File.ReadAllText(file), file, true, true);
                window.Show();
                Assert.Equal("first\nsecond\n", Ui.Field<TextView>(window, "txtvLog").Buffer.Text);

                Ui.Field<Button>(window, "btnCopy").Click();
                Assert.Equal("first\nsecond\n", ClipboardManager.GetText());

                Ui.Field<Button>(window, "btnClearLog").Click();
                Assert.False(File.Exists(file));
                Assert.Equal(string.Empty, Ui.Field<TextView>(window, "txtvLog").Buffer.Text);
                window.Destroy();
            });
        }

        [Fact]
        public void ViewLogWindowOpensTheFileWithTheDesktopsOpener()
        {
            var bin = Directory.CreateDirectory(Path.Combine(this.program.Home, "bin")).FullName;
            var opened = Path.Combine(this.program.Home, "opened");
            var opener = Path.Combine(bin, "xdg-open");
            File.WriteAllText(opener, $"#!/bin/sh\nprintf '%s|%s' \"$#\" \"$1\" > '{opened}'\n");
            File.SetUnixFileMode(opener, (UnixFileMode)0b111_000_000);
            var path = System.Environment.GetEnvironmentVariable("PATH");
            System.Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                var file = Path.Combine(this.program.Home, "my logs", "application.log");
                this.program.Run(() =>
                {
                    var window = new ViewLogWindow("log", file, false, false);
                    Assert.False(Ui.Field<Button>(window, "btnClearLog").Sensitive);
                    Ui.Field<Button>(window, "btnOpen").Click();
                    window.Destroy();
                });
                Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(opened) && File.ReadAllText(opened).Length > 0, 10000));
                Assert.Equal("1|" + file, File.ReadAllText(opened));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void SystemMessageTellsWhetherToShowItAgain()
        {
            // Asked from a worker thread, as data sources do: the window runs on the GTK thread.
            this.program.Run(() => Ui.WhenShown<SystemMessageWindow>(window =>
            {
                Assert.Equal("The server restarts at noon.", Ui.Field<TextView>(window, "txtMessage").Buffer.Text);
                Ui.Field<CheckButton>(window, "chkDontShowAgain").Active = true;
                Ui.Button(window, "OK").Click();
            }));
            Assert.True(UIService.ShowSystemMessage("The server restarts at noon.").DontShowMessageAgain);

            this.program.Run(() => Ui.WhenShown<SystemMessageWindow>(window => Ui.Button(window, "OK").Click()));
            Assert.False(UIService.ShowSystemMessage("Again").DontShowMessageAgain);
        }

        [Fact]
        public void EquivalentUrlsWindowEditsTheList()
        {
            this.program.Run(() =>
            {
                var window = new EquivalentUrlsWindow(new[] { new EquivalentUrlItem { Url = "https://a.example" }, new EquivalentUrlItem { Url = "https://b.example" } });
                Ui.WhenShown<EquivalentUrlsWindow>(shown =>
                {
                    Ui.Field<Button>(shown, "butAdd").Click();
                    var rows = Ui.Field<FlowBox>(shown, "fbUrls").Children.Cast<EquivalentUrlSettingsItem>().ToArray();
                    ((global::Gtk.Entry)rows[2].Child).Text = "https://c.example";
                    ((global::Gtk.Entry)rows[0].Child).Text = " ";
                    Ui.Field<Button>(shown, "butOk").Click();
                });

                Assert.Equal(ResponseType.Ok, (ResponseType)window.Run());
                Assert.Equal(new[] { "https://b.example", "https://c.example" }, window.EquivalentUrlItems.Select(item => item.Url));
                window.Destroy();

                var viewOnly = new EquivalentUrlsWindow(new[] { new EquivalentUrlItem { Url = "https://a.example" } }, true);
                Assert.False(Ui.Field<Button>(viewOnly, "butOk").Sensitive);
                Assert.False(Ui.Field<Button>(viewOnly, "butAdd").Sensitive);
                Assert.False(Ui.Field<FlowBox>(viewOnly, "fbUrls").Sensitive);
                viewOnly.Destroy();
            });
        }
    }
}
