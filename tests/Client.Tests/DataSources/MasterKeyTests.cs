/*
 * Sets a master key on a local SQLite data source through the master key window, then shows that
 * reopening the source needs that key. The test saves one entry and opens the source. It then
 * drives ManagePasswordWindow from a WhenShown handler that is registered in the same Run call
 * before ActionManager.ChangeMasterKey opens the window. Reopening is tried twice, each time after
 * a handler for the key prompt is registered. Cancelling leaves the source logged out with no
 * entries; answering with the key loads the saved entry.
 */
namespace Client.Tests.DataSources
{
    using System;
    using System.IO;
    using System.Linq;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;
    using Button = global::Gtk.Button;
    using Dialog = global::Gtk.Dialog;
    using Entry = global::Gtk.Entry;
    using ResponseType = global::Gtk.ResponseType;

    /// <summary>
    /// The master key of the local SQLite data source: set in the master key window, asked
    /// when the data source opens. The program's data source is opened again at the end.
    /// </summary>
    [Collection("Gtk")]
    public class MasterKeyTests : IDisposable
    {
        private readonly GtkProgram program;
        /// <summary>
        /// Read when xUnit constructs the test class, before the test opens its own source.
        /// </summary>
        private readonly BaseConnectionDataSource previous = DataSourceService.DataSource;

        public MasterKeyTests(GtkProgram program) => this.program = program;

        public void Dispose() => DataSourceService.Open(this.previous);

        [Fact]
        public void MasterKeySetInTheWindowIsNeededToOpenTheDataSource()
        {
            var database = Path.Combine(this.program.Home, "master-key", "Connections.db");
            var dataSource = new SQLiteConnectionDataSource { Name = "Local", Database = database };
            dataSource.SaveConnection(new Connection { Name = "secret" });
            DataSourceService.Open(dataSource);

            // Filled in the window handler so that the assertion can run after Run returns. A
            // non-empty value means the strength field rated the typed password.
            string strength = null;
            this.program.Run(() =>
            {
                Ui.WhenShown<ManagePasswordWindow>(window =>
                {
                    Ui.Field<Entry>(window, "txtPassword").Text = "blue sky 42";
                    Ui.Field<Entry>(window, "txtReEnterPassword").Text = "blue sky 42";
                    strength = Ui.Field<Entry>(window, "txtPasswordStrength").Text;
                    Ui.Field<Button>(window, "butOk").Click();
                });
                ActionManager.ChangeMasterKey();
            });
            Assert.NotEmpty(strength);

            var reopened = new SQLiteConnectionDataSource { Name = "Local", Database = database };
            // This only registers the handler. The prompt comes up during the Open call below, and
            // the handler cancels it.
            this.program.Run(() => Ui.WhenShown<Dialog>(dialog => dialog.Respond(ResponseType.Cancel)));
            DataSourceService.Open(reopened);
            Assert.False(reopened.IsLogged);
            Assert.Empty(reopened.Engine.Connections);

            this.program.Run(() => Ui.WhenShown<Dialog>(dialog =>
            {
                // The key prompt must hold exactly one entry, since Single throws otherwise; the
                // typed key must match the one set above.
                Ui.Entries(dialog).Single().Text = "blue sky 42";
                dialog.Respond(ResponseType.Ok);
            }));
            DataSourceService.Open(reopened);
            Assert.True(reopened.IsLogged);
            Assert.Contains(reopened.Engine.Connections, connection => connection.Name == "secret");
        }
    }
}
