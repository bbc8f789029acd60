/*
 * Fills a list with the given vault records, one row each with title, login, folder name and the
 * record object itself, and lets the user pick one. Ok stays insensitive until a row is selected,
 * and activating a row answers Ok.
 */
namespace Client.Windows.Select
{
    using System;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business;
    using Gtk;
    using KeeperSecurity.Vault;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// Lists the records of a Keeper vault (title, login, folder) and lets the user pick one;
    /// the caller reads <see cref="KeeperRecordCredentials"/> after OK.
    /// </summary>
    public class SelectKeeperCredentialsWindow : BaseModalDialog
    {
        /// <summary>
        /// The record object sits in the column after the three text columns, so the selection can
        /// hand back the record itself.
        /// </summary>
        private const int COLUMN_RECORD = 3;

        [UI] private readonly TreeView tvRecords;
        [UI] private readonly ListStore storeRecords;
        [UI] private readonly Button butOk;

        public SelectKeeperCredentialsWindow(VaultOnline vault, IKeeperRecord[] records, KeeperLoginType loginType, string username, string password, bool useAlternatePassword, Connection connection)
            : this(records, BuilderHelper.CreateBuilder())
        {
        }

        private SelectKeeperCredentialsWindow(IKeeperRecord[] records, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();

            // The records array must not be null, since a foreach over null throws here.
            foreach (var record in records)
            {
                // A record with no folder gets an empty string, so the folder column never holds
                // null.
                this.storeRecords.AppendValues(record.Title, record.Login, record.Folder?.Name ?? string.Empty, record);
            }

            // No row is selected yet, so Ok starts off; OnSelectionChanged turns it on.
            this.butOk.Sensitive = false;
        }

        /// <summary>
        /// The record selected; null when none is.
        /// </summary>
        public IKeeperRecord KeeperRecordCredentials
            => this.tvRecords.Selection.GetSelected(out TreeIter iter) ? this.storeRecords.GetValue(iter, COLUMN_RECORD) as IKeeperRecord : null;

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            // This runs again on each selection change, so clearing the selection disables Ok
            // again.
            this.butOk.Sensitive = this.KeeperRecordCredentials != null;
        }

        private void OnRowActivated(object sender, RowActivatedArgs args)
        {
            this.Respond(ResponseType.Ok);
        }
    }
}
