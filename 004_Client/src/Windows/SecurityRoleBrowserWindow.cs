namespace Client.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Client.Helpers;
    using Gtk;
    using ISecurityManager = Daldevel.RemoteDesktopManager.Managers.ISecurityManager;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// Picks roles and users of the data source. A role is given by its name, a user as
    /// "name|id".
    /// </summary>
    public class SecurityRoleBrowserWindow : BaseModalDialog
    {
        private const int ColumnSelected = 0;
        private const int ColumnValue = 2;

        [UI]
        private readonly ListStore storeRoles = null;

        /// <summary>
        /// Lists the roles, then the users, of the data source; those whose ID is among
        /// <paramref name="selectedKeys"/> start ticked.
        /// </summary>
        public SecurityRoleBrowserWindow(ISecurityManager manager, List<Guid> selectedKeys) : this(manager, selectedKeys, BuilderHelper.CreateBuilder())
        {
        }

        private SecurityRoleBrowserWindow(ISecurityManager manager, List<Guid> selectedKeys, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            selectedKeys ??= new List<Guid>();
            foreach (var role in manager?.GetRoles() ?? new Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[0])
            {
                this.storeRoles.AppendValues(selectedKeys.Contains(role.ID), role.Display ?? role.Name, role.Name);
            }

            foreach (var user in manager?.GetUsers() ?? new Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[0])
            {
                var display = user.Display ?? user.Name;
                this.storeRoles.AppendValues(selectedKeys.Contains(user.ID), display, $"{display}|{user.ID}");
            }
        }

        /// <summary>
        /// The roles and users ticked.
        /// </summary>
        public string[] Roles
        {
            get
            {
                var roles = new List<string>();
                this.storeRoles.Foreach((model, path, iter) =>
                {
                    if ((bool)model.GetValue(iter, ColumnSelected))
                    {
                        roles.Add((string)model.GetValue(iter, ColumnValue));
                    }

                    return false;
                });
                return roles.ToArray();
            }
        }

        /// <summary>
        /// Ticks the rows of the roles and users given, and only those.
        /// </summary>
        public void LoadUserRolesToSelection(string[] roles)
        {
            roles ??= new string[0];
            this.storeRoles.Foreach((model, path, iter) =>
            {
                var value = (string)model.GetValue(iter, ColumnValue);
                model.SetValue(iter, ColumnSelected, roles.Contains(value, StringComparer.OrdinalIgnoreCase));
                return false;
            });
        }

        private void OnRoleToggled(object sender, ToggledArgs args)
        {
            if (this.storeRoles.GetIterFromString(out var iter, args.Path))
            {
                this.storeRoles.SetValue(iter, ColumnSelected, !(bool)this.storeRoles.GetValue(iter, ColumnSelected));
            }
        }
    }
}
