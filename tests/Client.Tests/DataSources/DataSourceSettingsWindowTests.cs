/*
 * Opens the settings window for a SQLite data source on the GTK thread, changes two vault settings
 * and accepts with OK. It then reads the settings back through a new data source on the same
 * database file, so the values must have been stored, not just held by the window.
 */
namespace Client.Tests.DataSources
{
    using System.IO;
    using System.Linq;
    using Client.Views.DataSourceSettings.GeneralDataSourceSettings;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Xunit;
    using CheckButton = global::Gtk.CheckButton;
    using ResponseType = global::Gtk.ResponseType;
    using SpinButton = global::Gtk.SpinButton;
    using Stack = global::Gtk.Stack;

    /// <summary>
    /// The data source settings window: its pages save into the settings the data source
    /// keeps.
    /// </summary>
    [Collection("Gtk")]
    public class DataSourceSettingsWindowTests
    {
        private readonly GtkProgram program;

        public DataSourceSettingsWindowTests(GtkProgram program) => this.program = program;

        [Fact]
        public void VaultSettingChangedInTheWindowIsReadBackFromTheDataSource()
        {
            // The database sits under the home folder that GtkProgram creates for the test run.
            var database = Path.Combine(this.program.Home, "settings", "Connections.db");
            var dataSource = new SQLiteConnectionDataSource { Name = "Settings", Database = database };
            this.program.Run(() =>
            {
                var window = new DataSourceSettingsWindow(dataSource);
                var stack = Ui.Field<Stack>(window, "stack");
                // Only the vault and security pages should be visible for a SQLite source, in that
                // order. The names come from the stack's "name" child property.
                Assert.Equal(new[] { "vault", "security" }, stack.Children.Where(page => page.Visible).Select(page => stack.ChildGetProperty(page, "name").Val));
                var vault = stack.Children.OfType<VaultDataSourceSettingsView>().Single();
                // Checks the starting value so that the later read-back shows the window changed
                // it.
                Assert.False(Ui.Field<CheckButton>(vault, "chkAllowVirtualFolders").Active);
                Ui.Field<CheckButton>(vault, "chkAllowVirtualFolders").Active = true;
                Ui.Field<SpinButton>(vault, "sbFileSize").Value = 20;

                // The handler is registered before Run, because Run blocks until a response
                // arrives; it clicks OK once the window is shown.
                Ui.WhenShown<DataSourceSettingsWindow>(shown => Ui.Button(shown, "OK").Click());
                Assert.Equal(ResponseType.Ok, (ResponseType)window.Run());
                window.Destroy();
            });

            // The new instance has no Name and was never given the window's values, so the values
            // can only come from the file. The check box maps to AllowVirtualGroups and the spin
            // button to MaxFileSizeMByte.
            var settings = new SQLiteConnectionDataSource { Database = database }.GetDataSourceSettings();
            Assert.True(settings.AllowVirtualGroups);
            Assert.Equal(20, settings.MaxFileSizeMByte);
        }
    }
}
