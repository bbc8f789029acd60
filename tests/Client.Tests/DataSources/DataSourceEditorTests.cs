/*
 * Checks that edits made in the data source editor's SQLite panel reach the sensitive options and
 * the configuration file. The constructor keeps the file's text, or null when the file does not
 * exist, and registers a SQLite data source. Dispose removes that data source and then writes the
 * file back or deletes it.
 */
namespace Client.Tests.DataSources
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Client.Views.DataSources;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;
    using Entry = global::Gtk.Entry;
    using MessageDialog = global::Gtk.MessageDialog;
    using ResponseType = global::Gtk.ResponseType;

    /// <summary>
    /// The data source editor: the panel of the data source's kind and its backup, saved
    /// into the sensitive options. The sensitive options and their file are given back at the end.
    /// </summary>
    [Collection("Gtk")]
    public class DataSourceEditorTests : IDisposable
    {
        private readonly GtkProgram program;
        private readonly string file = FileService.DefaultConfigurationFileName;
        /// <summary>
        /// Null marks a file that did not exist before the test, which Dispose then deletes.
        /// </summary>
        private readonly string content;
        private readonly SQLiteConnectionDataSource dataSource;

        public DataSourceEditorTests(GtkProgram program)
        {
            this.program = program;
            this.content = File.Exists(this.file) ? File.ReadAllText(this.file) : null;
            this.dataSource = new SQLiteConnectionDataSource { Name = "Old name", Database = Path.Combine(program.Home, "old.db") };
            OptionService.OptionSensitive.AddDataSource(this.dataSource);
        }

        public void Dispose()
        {
            OptionService.OptionSensitive.RemoveDataSource(this.dataSource);
            if (this.content == null)
            {
                File.Delete(this.file);
            }
            else
            {
                File.WriteAllText(this.file, this.content);
            }
        }

        /// <summary>
        /// Reads a non-public instance field declared on the given type through reflection. The
        /// type is passed because txtName is declared on NamedDataSourceView while txtDatabase is
        /// on SQLiteConnectionView.
        /// </summary>
        private static Entry Entry(BaseDataSourceView view, Type type, string name)
            => (Entry)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);

        [Fact]
        public void SQLitePanelEditsAreSavedInTheSensitiveOptions()
        {
            var database = Path.Combine(this.program.Home, "new.db");
            this.program.Run(() =>
            {
                Ui.WhenShown<DataSourceEditorWindow>(window =>
                {
                    var panel = Assert.IsType<SQLiteConnectionView>(Ui.Field<BaseDataSourceView>(window, "dataSourceView"));
                    // The name is padded with spaces, and the saved name is expected to be trimmed
                    // to New name.
                    Entry(panel, typeof(NamedDataSourceView), "txtName").Text = " New name ";
                    Entry(panel, typeof(SQLiteConnectionView), "txtDatabase").Text = database;

                    // No backup is set: the editor asks once, and "Don't configure" stops it asking.
                    Ui.WhenShown<MessageDialog>(question => question.Respond(ResponseType.No));
                    Ui.Button(window, "OK").Click();
                });
                // The window handler is registered first, and then EditDataSource opens the editor
                // for this data source.
                ActionManager.EditDataSource(this.dataSource);
            });

            // The saved copy is looked up by ID. The tuple checks the trimmed name, the new path,
            // that no backup is set and that the backup question counts as answered.
            var saved = OptionService.OptionSensitive.DataSources.OfType<SQLiteConnectionDataSource>().Single(d => d.ID == this.dataSource.ID);
            Assert.Equal(("New name", database, BackupConnectionType.NoBackup, true), (saved.Name, saved.Database, saved.BackupConnectionType, saved.BackupConfirmed));
            // The configuration file must also hold the new name and path as XML elements.
            var xml = File.ReadAllText(this.file);
            Assert.Contains("<Name>New name</Name>", xml);
            Assert.Contains("<Database>" + database + "</Database>", xml);
        }
    }
}
