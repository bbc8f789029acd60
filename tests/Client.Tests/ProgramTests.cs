namespace Client.Tests
{
    using System.Linq;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;

    [Collection("Gtk")]
    public class ProgramTests
    {
        private readonly GtkProgram program;

        public ProgramTests(GtkProgram program) => this.program = program;

        [Fact]
        public void StartShowsTheMainWindowAsFrmMain()
        {
            this.program.Run(() =>
            {
                var mainWindow = Gtk.Window.ListToplevels().OfType<MainWindow>().Single();
                Assert.Same(mainWindow, UIManager.FrmMain);
                Assert.True(mainWindow.Visible);
            });
        }
    }
}
