/*
 * Binds a local SQLite data source to its panel. The constructor fills the database field from the
 * source. Save writes the trimmed field back after the base class saves its part, and
 * ValidateDataSource requires a non-blank path once the base checks pass. The browse button lets
 * the user pick or name a .db file. The master-key button hands ChangeMasterKey the data source
 * that is already open when it uses the same file, and otherwise a new object built from the
 * panel.
 */
namespace Client.Views.DataSources
{
    using System;
    using System.IO;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The panel of a local SQLite data source: its name, its database file, and its master key,
    /// which is changed at once in the database.
    /// </summary>
    public class SQLiteConnectionView : NamedDataSourceView
    {
        [UI]
        private readonly Entry txtDatabase = null;

        public SQLiteConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : base(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
            // A null database path shows as an empty field.
            this.txtDatabase.Text = this.SQLiteDataSource.Database ?? string.Empty;
        }

        private SQLiteConnectionDataSource SQLiteDataSource => (SQLiteConnectionDataSource)this.ConnectionDataSource;

        /// <summary>
        /// Trimmed, so a path of only spaces counts as empty for Require and is saved as an empty
        /// string.
        /// </summary>
        private string Database => this.txtDatabase.Text.Trim();

        public override void Save()
        {
            base.Save();
            this.SQLiteDataSource.Database = this.Database;
        }

        public override bool ValidateDataSource()
        {
            return base.ValidateDataSource() && this.Require(this.Database, MsgResources.TheDatabaseIsRequired);
        }

        private void OnBrowse(object sender, EventArgs args)
        {
            // Save mode lets the user type the name of a database file that does not exist yet, as
            // well as pick one that does.
            var chooser = new FileChooserDialog(string.Empty, UIManager.GetCurrentModalWindow(), FileChooserAction.Save, UIResources.lblCancel, ResponseType.Cancel, UIResources.lblOpen, ResponseType.Accept);
            var filter = new FileFilter { Name = "SQLite (*.db)" };
            filter.AddPattern("*.db");
            chooser.AddFilter(filter);
            // A throwaway data source turns the typed text into its expanded path, so the
            // existence check and the preselected file use that path rather than the raw text.
            var current = new SQLiteConnectionDataSource { Database = this.Database }.DatabasePathExpanded;
            if (File.Exists(current))
            {
                chooser.SetFilename(current);
            }
            else
            {
                // With no existing file, the chooser opens in the application's local folder and
                // suggests a default file name.
                chooser.SetCurrentFolder(FileManager.LocalApplicationDirectory);
                chooser.CurrentName = "Connections.db";
            }

            if (chooser.Run() == (int)ResponseType.Accept)
            {
                // Only Accept changes the field; Cancel leaves the typed path as it was.
                this.txtDatabase.Text = chooser.Filename;
            }

            chooser.Dispose();
        }

        /// <summary>
        /// Sets, changes or removes the master key of the database named in the panel. The data
        /// source open in the program is changed through its own object, which holds its key.
        /// </summary>
        private void OnMasterKey(object sender, EventArgs args)
        {
            if (!this.Require(this.Database, MsgResources.TheDatabaseIsRequired))
            {
                return;
            }

            var edited = new SQLiteConnectionDataSource { Name = this.DataSourceName, Database = this.Database };
            // Both paths are expanded, then made absolute, and compared ordinally: a relative and
            // an absolute path to the same file match, but paths that differ only in letter case
            // do not.
            var dataSource = DataSourceService.DataSource is SQLiteConnectionDataSource current && string.Equals(System.IO.Path.GetFullPath(current.DatabasePathExpanded), System.IO.Path.GetFullPath(edited.DatabasePathExpanded), StringComparison.Ordinal) ? current : edited;
            ActionManager.ChangeMasterKey(dataSource);
        }
    }
}
