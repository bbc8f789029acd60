/*
 * Shows and edits a connection root's four permission flags and displays its data version. The
 * constructor builds the widget tree from a Gtk.Builder, binds the marked fields through
 * Autoconnect, translates the texts, keeps the connection, limits the checkboxes to administrators
 * outside the private connection, and then loads the root's values. Save writes the checkboxes
 * back only under that same condition and returns true in every case.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Helpers;
using static Gtk.Builder;

namespace Client.Views.Connections
{
	public class ConnectionRootSettingsView : BaseConnectionSettingsView
	{
        #region Properties

        [ObjectAttribute] readonly Gtk.CheckButton chkAllowRTFDescription;
        [ObjectAttribute] readonly Gtk.CheckButton chkAllowClearPasswordHistory;
        [ObjectAttribute] readonly Gtk.CheckButton chkAllowDataEntryMultiSelect;
        [ObjectAttribute] readonly Gtk.CheckButton chkAllowInformationNote;
        [ObjectAttribute] readonly Gtk.Label lblVersion;
        readonly Connection connection;

        #endregion

        #region Constructors

        public ConnectionRootSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder()) { }

        /// <summary>
        /// Autoconnect must run before any field is used, since the checkbox and label fields stay
        /// null until it fills them from this builder.
        /// </summary>
        private ConnectionRootSettingsView(Connection connection, Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;

            // The RTF option stays visible but greyed out, while the other three are hidden when
            // the user is not an administrator or the private connection is current.
            chkAllowRTFDescription.Sensitive = !PrivateConnectionManager.IsCurrent && SecurityManager.IsAdministrator;
            chkAllowClearPasswordHistory.Visible = !PrivateConnectionManager.IsCurrent && SecurityManager.IsAdministrator;
            chkAllowDataEntryMultiSelect.Visible = !PrivateConnectionManager.IsCurrent && SecurityManager.IsAdministrator;
            chkAllowInformationNote.Visible = !PrivateConnectionManager.IsCurrent && SecurityManager.IsAdministrator;

            LoadSettings();
        }

        #endregion

        #region Public Methods

        public override bool Save()
        {
            // Without this check, hidden or disabled checkboxes would overwrite the root's stored
            // values.
            if (!PrivateConnectionManager.IsCurrent && SecurityManager.IsAdministrator)
            {
                connection.Root.AllowRTF = chkAllowRTFDescription.Active;
                connection.Root.AllowClearPasswordHistory = chkAllowClearPasswordHistory.Active;
                connection.Root.AllowDataEntryMultiSelect = chkAllowDataEntryMultiSelect.Active;
                connection.Root.AllowInformationNote = chkAllowInformationNote.Active;
            }

            return true;
        }

        #endregion

        #region Private methods

        private void LoadSettings()
		{
			// The box is shown unchecked whenever the private connection is current, even if
			// AllowRTF is stored as true.
			chkAllowRTFDescription.Active = connection.Root.AllowRTF && !PrivateConnectionManager.IsCurrent;
			chkAllowClearPasswordHistory.Active = connection.Root.AllowClearPasswordHistory;
			chkAllowDataEntryMultiSelect.Active = connection.Root.AllowDataEntryMultiSelect;
			chkAllowInformationNote.Active = connection.Root.AllowInformationNote;
			// For example, a DataVersion of 5 is shown as the label text followed by ": 1.5".
			lblVersion.Text = UIResources.lblDataVersion + ": 1." + connection.Root.DataVersion;
		}

		#endregion
	}
}
