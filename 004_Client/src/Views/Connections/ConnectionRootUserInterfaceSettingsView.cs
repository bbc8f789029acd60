/*
 * Lets the user edit the column labels of the tree view's three custom fields, stored on the
 * connection's root. The constructor binds the three entries through Autoconnect and fills them
 * from the root. Save copies the entry texts back unchanged and always returns true.
 */
using Daldevel.RemoteDesktopManager.Business;
using Client.Helpers;
using static Gtk.Builder;

namespace Client.Views.Connections
{
    public class ConnectionRootUserInterfaceSettingsView : BaseConnectionSettingsView
    {
        #region Properties

        [ObjectAttribute] readonly Gtk.Entry txtCustomField1;
        [ObjectAttribute] readonly Gtk.Entry txtCustomField2;
        [ObjectAttribute] readonly Gtk.Entry txtCustomField3;
        readonly Connection connection;

        #endregion

        #region Constructors

        public ConnectionRootUserInterfaceSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder()) { }

        private ConnectionRootUserInterfaceSettingsView(Connection connection, Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            // This must precede LoadSettings, because the entry fields are only set once
            // Autoconnect binds them.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;

            LoadSettings();
        }

        #endregion

        #region Public Methods

        public override bool Save()
        {
            // Nothing is trimmed or checked, so a cleared entry is stored as an empty label.
            connection.Root.TreeViewCustomField1ColumnLabel = txtCustomField1.Text;
            connection.Root.TreeViewCustomField2ColumnLabel = txtCustomField2.Text;
            connection.Root.TreeViewCustomField3ColumnLabel = txtCustomField3.Text;
            return true;
        }

        #endregion

        #region Private methods

        private void LoadSettings()
        {
            txtCustomField1.Text = connection.Root.TreeViewCustomField1ColumnLabel;
            txtCustomField2.Text = connection.Root.TreeViewCustomField2ColumnLabel;
            txtCustomField3.Text = connection.Root.TreeViewCustomField3ColumnLabel;
        }

        #endregion
    }
}
