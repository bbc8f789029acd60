/*
 * Checks two results of start-up in the shared running program: the only MainWindow among the
 * top-level windows is the visible UIManager.FrmMain, and the default local data source is already
 * in the configuration file.
 */
namespace Client.Tests
{
    using System.IO;
    using System.Linq;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Kernel;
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

        [Fact]
        public void LocalDataSourceMadeAtStartIsSavedAtOnce()
        {
            var local = DataSourceService.GetDefaultDataSource();
            // Searched for as an ID element in the raw file text, so this passes only if start-up
            // wrote the source to disk.
            Assert.Contains("<ID>" + local.ID + "</ID>", File.ReadAllText(FileService.DefaultConfigurationFileName));
        }
    }
}
