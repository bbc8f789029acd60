/*
 * Puts the panel of the data source's kind, made by DataSourceConnectionFactory, and a backup
 * panel around one data source object. OK validates both panels before either saves. If either
 * refuses, nothing is written and the dialog stays open.
 */
namespace Client.Windows
{
    using System;
    using Client.Helpers;
    using Client.Views.DataSources;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// Edits a data source: the panel of its kind (see <see cref="DataSourceConnectionFactory"/>)
    /// and its backup. OK writes both to the data source, once both accept what was typed.
    /// </summary>
    public class DataSourceEditorWindow : BaseModalDialog
    {
        [UI]
        private readonly Box boxDataSource = null;
        [UI]
        private readonly Box boxBackup = null;

        private readonly BaseConnectionDataSource dataSource;
        private readonly BaseDataSourceView dataSourceView;
        private readonly BackupDataSourceView backupView;

        public DataSourceEditorWindow(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder())
        {
        }

        private DataSourceEditorWindow(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            this.dataSource = dataSource;
            // The kind's name is added after the layout's title.
            this.Title = $"{this.Title} - {dataSource.TypeName}";

            this.dataSourceView = DataSourceConnectionFactory.CreateView(dataSource);
            // The factory can return null; the window then shows only the backup panel, and OK
            // skips the missing panel's checks and save.
            if (this.dataSourceView != null)
            {
                this.boxDataSource.PackStart(this.dataSourceView, true, true, 0);
            }

            this.backupView = new BackupDataSourceView(dataSource);
            this.boxBackup.PackStart(this.backupView, true, true, 0);
            this.backupView.LoadDataSource(dataSource);
        }

        private void OnOk(object sender, EventArgs args)
        {
            // A null panel gives null here, which is not false, so it counts as accepted.
            if (this.dataSourceView?.ValidateDataSource() == false || !this.backupView.ValidateDataSource())
            {
                return;
            }

            // The kind panel saves first, then the backup settings are written to the same data
            // source object.
            this.dataSourceView?.Save();
            this.backupView.SaveDataSource(this.dataSource);
            this.Respond(ResponseType.Ok);
        }
    }
}
