namespace Client.Windows.Select
{
    using System;
    using Client.Helpers;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// Picks one of the online backups of the user's account. It answers Accept with the name
    /// picked in <see cref="BackupDataSourceName"/>.
    /// </summary>
    public class OnlineBackupSelectorWindow : BaseModalDialog
    {
        [UI]
        private readonly TreeView tvBackups = null;
        [UI]
        private readonly ListStore storeBackups = null;

        public OnlineBackupSelectorWindow(string[] backupDataSources) : this(backupDataSources, BuilderHelper.CreateBuilder())
        {
        }

        private OnlineBackupSelectorWindow(string[] backupDataSources, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            foreach (var name in backupDataSources ?? Array.Empty<string>())
            {
                this.storeBackups.AppendValues(name);
            }
        }

        /// <summary>
        /// The name of the backup selected; null when none is.
        /// </summary>
        public string BackupDataSourceName
            => this.tvBackups.Selection.GetSelected(out var iter) ? (string)this.storeBackups.GetValue(iter, 0) : null;

        private void OnRowActivated(object sender, RowActivatedArgs args)
        {
            this.Respond(ResponseType.Accept);
        }
    }
}
