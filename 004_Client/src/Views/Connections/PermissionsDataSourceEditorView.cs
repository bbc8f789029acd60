/*
 * Builds one row of the data-source permission editor: a label naming the right, a combo of
 * override modes and an entry for roles. The constructor reads the right's stored permission from
 * the open data source and fills both widgets. The roles entry can be edited only while the List
 * mode is chosen. Save checks the roles, then writes a new permission for the right through the
 * data source's permissions provider and saves the provider.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client.Views.Connections
{
    /// <summary>
    /// Editor row for one data-source-wide right, shown on the root entry: who holds it (as
    /// inherited, everyone, or the roles listed) and the roles, separated by ";". Save writes it
    /// to the data source's permissions.
    /// </summary>
    public class PermissionsDataSourceEditorView : Gtk.Grid
    {
        /// <summary>
        /// Column 1 of the combo's model holds the enum value; column 0 holds the text the cell
        /// renderer shows.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;

        private readonly SecurityRoleDataSourceRight right;
        private readonly Gtk.ComboBox cbOverride;
        private readonly Gtk.Entry txtRoles;

        public PermissionsDataSourceEditorView(Connection connection, SecurityRoleDataSourceRight right)
        {
            this.right = right;
            this.ColumnSpacing = 6;
            this.RowSpacing = 6;

            this.cbOverride = new Gtk.ComboBox(new Gtk.ListStore(typeof(string), typeof(object)));
            var cell = new Gtk.CellRendererText();
            this.cbOverride.PackStart(cell, true);
            this.cbOverride.AddAttribute(cell, "text", 0);
            this.txtRoles = new Gtk.Entry { Hexpand = true };

            var permission = DataSourceService.DataSource.GetPermissionsProvider().GetPermissions(right);
            this.cbOverride.PopulateLocalizedFromList(new[] { SecurityRoleOverride.Inherit, SecurityRoleOverride.Everyone, SecurityRoleOverride.List }, value => value == permission.Override);
            this.txtRoles.Text = permission.Roles ?? string.Empty;
            // The handler is attached after the combo is filled, so the next line sets the entry's
            // starting state itself.
            this.cbOverride.Changed += (sender, args) => this.txtRoles.Sensitive = this.CurrentOverride == SecurityRoleOverride.List;
            this.txtRoles.Sensitive = this.CurrentOverride == SecurityRoleOverride.List;

            this.Attach(new Gtk.Label(LocalizationManager.GetEnumText(right) + ":") { Xalign = 0 }, 0, 0, 1, 1);
            this.Attach(this.cbOverride, 1, 0, 1, 1);
            this.Attach(this.txtRoles, 2, 0, 1, 1);
            this.ShowAll();
        }

        /// <summary>
        /// With no row chosen, the mode reads as Inherit.
        /// </summary>
        private SecurityRoleOverride CurrentOverride
            => this.cbOverride.GetActiveIter(out var iter) ? (SecurityRoleOverride)this.cbOverride.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE) : SecurityRoleOverride.Inherit;

        /// <summary>
        /// A list without roles is refused with a message naming the right.
        /// </summary>
        public bool Save()
        {
            var roles = this.txtRoles.Text.Trim();
            // Roles are trimmed first, so text of only spaces counts as empty and is refused under
            // List.
            if (this.CurrentOverride == SecurityRoleOverride.List && string.IsNullOrEmpty(roles))
            {
                UIManager.ShowValidationMessage($"{Daldevel.RemoteDesktopManager.Properties.MsgResources.SelectRoleOrUserForCustomSecurity} [{LocalizationManager.GetEnumText(this.right)}]");
                return false;
            }

            var dataSource = DataSourceService.DataSource;
            var provider = dataSource.GetPermissionsProvider();
            // Roles are stored only for List; text left in the entry under another mode is stored
            // as null.
            provider.SetPermissions(new PermissionDataSourceSecurityRoleInfo(this.right)
            {
                Override = this.CurrentOverride,
                Roles = this.CurrentOverride == SecurityRoleOverride.List ? roles : null,
            });
            dataSource.SavePermissions(provider);
            return true;
        }
    }
}
