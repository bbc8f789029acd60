/*
 * Edits where an entry's private key comes from and writes it back on Save. The constructor picks
 * the sources by the entry's kind: three for a private-key entry and six for any other. It also
 * lists every other private-key entry of the open data source for the entry combo. A private-key
 * entry reads and writes its key fields on Credentials, and any other entry on Terminal; Save
 * writes to the same side the constructor read. OnSourceChanged shows only the fields the chosen
 * source uses, and the constructor calls it once so the page opens matching the loaded values.
 */
using System;
using System.Linq;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Views.Connections
{
    /// <summary>
    /// Where the private key of the entry comes from. A private-key entry holds its key (pasted or
    /// in a file); an entry that signs in with a key may also take it from a private-key entry, from
    /// a search of the user's vault or from the user's personal key.
    /// </summary>
    public class ConnectionPrivateKeySettingsView : BaseConnectionSettingsView
    {
        /// <summary>
        /// Set by builder.Autoconnect in the constructor from the widgets of the UI description;
        /// they stay null until that call.
        /// </summary>
        [Builder.Object] private readonly ComboBoxText cbSource = null;
        [Builder.Object] private readonly Label lblFileName = null;
        [Builder.Object] private readonly Entry txtFileName = null;
        [Builder.Object] private readonly Label lblData = null;
        [Builder.Object] private readonly ScrolledWindow swData = null;
        [Builder.Object] private readonly TextView txtData = null;
        [Builder.Object] private readonly Label lblEntry = null;
        [Builder.Object] private readonly ComboBoxText cbEntry = null;
        [Builder.Object] private readonly Label lblSearch = null;
        [Builder.Object] private readonly Entry txtSearch = null;
        [Builder.Object] private readonly Label lblPassPhrase = null;
        [Builder.Object] private readonly Entry txtPassPhrase = null;

        private readonly Connection connection;
        private readonly bool isKeyEntry;
        /// <summary>
        /// Row i of cbSource stands for sources[i]; both Source and the Active index set in the
        /// constructor rely on that order.
        /// </summary>
        private readonly PrivateKeySource[] sources;
        /// <summary>
        /// Row i of cbEntry stands for keyEntries[i], which lets Save turn the chosen row back into
        /// an entry ID.
        /// </summary>
        private readonly Connection[] keyEntries;

        public ConnectionPrivateKeySettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }

        private ConnectionPrivateKeySettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.connection = connection;
            // Decides whether the key fields live on Credentials or on Terminal, for both loading
            // and Save.
            this.isKeyEntry = connection.ConnectionType == ConnectionType.PrivateKey;
            this.sources = this.isKeyEntry
                ? new[] { PrivateKeySource.None, PrivateKeySource.Data, PrivateKeySource.File }
                : new[] { PrivateKeySource.None, PrivateKeySource.Data, PrivateKeySource.File, PrivateKeySource.Connection, PrivateKeySource.Search, PrivateKeySource.MyPersonalKey };
            // With no open data source the list is empty. The entry being edited is left out, so
            // it cannot be chosen as its own key source.
            this.keyEntries = (ConnectionManager.DataSource?.Engine.Connections ?? new Connection[0]).Where(c => c.ConnectionType == ConnectionType.PrivateKey && c.ID != connection.ID).ToArray();
            foreach (var source in this.sources)
            {
                this.cbSource.AppendText(LocalizationManager.GetEnumText(source));
            }

            foreach (var keyEntry in this.keyEntries)
            {
                this.cbEntry.AppendText(keyEntry.NameFull);
            }

            var terminal = connection.Terminal;
            var credentials = connection.Credentials;
            // A stored type that is not in the list gives -1, which Math.Max turns into row 0,
            // None. For example, a private-key entry holding Search shows None.
            this.cbSource.Active = Math.Max(0, Array.IndexOf(this.sources, this.isKeyEntry ? credentials.PrivateKeyType : terminal.PrivateKeyType));
            this.txtFileName.Text = (this.isKeyEntry ? credentials.PrivateKeyFileName : terminal.PrivateKeyFileName) ?? string.Empty;
            this.txtData.Buffer.Text = (this.isKeyEntry ? credentials.PrivateKeyData : terminal.PrivateKeyData) ?? string.Empty;
            this.txtPassPhrase.Text = (this.isKeyEntry ? credentials.PrivateKeyPassPhrase : terminal.PrivateKeyPassPhrase) ?? string.Empty;
            // No match, including an empty or unknown stored ID, gives -1 and leaves no row
            // chosen.
            this.cbEntry.Active = Array.FindIndex(this.keyEntries, c => c.ID.ToString() == connection.PrivateKeyConnectionID);
            this.txtSearch.Text = connection.PrivateKeySearchString ?? string.Empty;
            this.OnSourceChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Active is -1 when no row is chosen, and that reads as row 0, None.
        /// </summary>
        private PrivateKeySource Source => this.sources[Math.Max(0, this.cbSource.Active)];

        /// <summary>
        /// Keeps the source with what it needs; only a private-key entry source keeps the link to
        /// that entry, so no other source follows it.
        /// </summary>
        public override bool Save()
        {
            if (this.isKeyEntry)
            {
                var credentials = this.connection.Credentials;
                // Only the Default credential type is switched to PrivateKey; a type that was
                // already chosen is kept.
                if (credentials.CredentialType == CredentialResolverConnectionType.Default)
                {
                    credentials.CredentialType = CredentialResolverConnectionType.PrivateKey;
                }

                credentials.PrivateKeyType = this.Source;
                credentials.PrivateKeyFileName = this.txtFileName.Text;
                credentials.PrivateKeyData = this.txtData.Buffer.Text;
                credentials.PrivateKeyPassPhrase = this.txtPassPhrase.Text;
                return true;
            }

            var terminal = this.connection.Terminal;
            terminal.PrivateKeyType = this.Source;
            terminal.PrivateKeyFileName = this.txtFileName.Text;
            terminal.PrivateKeyData = this.txtData.Buffer.Text;
            terminal.PrivateKeyPassPhrase = this.txtPassPhrase.Text;
            // The entry's ID is kept only for the Connection source with a row chosen. For
            // example, source File, or Connection with Active -1, stores an empty string.
            this.connection.PrivateKeyConnectionID = this.Source == PrivateKeySource.Connection && this.cbEntry.Active >= 0 ? this.keyEntries[this.cbEntry.Active].ID.ToString() : string.Empty;
            this.connection.PrivateKeySearchString = this.Source == PrivateKeySource.Search ? this.txtSearch.Text : string.Empty;
            return true;
        }

        private void OnSourceChanged(object sender, EventArgs args)
        {
            var source = this.Source;
            this.lblFileName.Visible = this.txtFileName.Visible = source == PrivateKeySource.File;
            this.lblData.Visible = this.swData.Visible = source == PrivateKeySource.Data;
            this.lblEntry.Visible = this.cbEntry.Visible = source == PrivateKeySource.Connection;
            this.lblSearch.Visible = this.txtSearch.Visible = source == PrivateKeySource.Search;
            // Only the File and Data sources show a passphrase; None and MyPersonalKey leave every
            // optional field hidden.
            this.lblPassPhrase.Visible = this.txtPassPhrase.Visible = source == PrivateKeySource.File || source == PrivateKeySource.Data;
        }
    }
}
