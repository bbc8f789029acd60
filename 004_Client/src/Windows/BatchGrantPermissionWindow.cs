/*
 * Shows rights, roles and users as rows that can be ticked. Each row holds a tick flag in column
 * 0, its shown text in column 1 and its value in column 2. The layout's toggle handlers flip the
 * flag of the clicked row. After the dialog closes, Rights and Roles read back the values of the
 * ticked rows, in the order they were added.
 */
namespace Client.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using ISecurityManager = Daldevel.RemoteDesktopManager.Managers.ISecurityManager;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// Gives several rights to several roles and users at once: the rights and the roles ticked.
    /// </summary>
    public class BatchGrantPermissionWindow : BaseModalDialog
    {
        /// <summary>
        /// Column 1, between these two, holds the text shown for the row.
        /// </summary>
        private const int ColumnSelected = 0;
        private const int ColumnValue = 2;

        /// <summary>
        /// The rights an entry's permissions page edits, offered when no others are given.
        /// </summary>
        private static readonly SecurityRoleRight[] EntryRights =
        {
            SecurityRoleRight.General_View, SecurityRoleRight.General_ViewOnly, SecurityRoleRight.General_Edit, SecurityRoleRight.General_Delete,
            SecurityRoleRight.ConnectionRole_Connect, SecurityRoleRight.PasswordRole_ViewPassword, SecurityRoleRight.ConnectionRole_Duplicate,
            SecurityRoleRight.CredentialRole_ViewCredential, SecurityRoleRight.CredentialRole_EditCredential, SecurityRoleRight.CredentialRole_Delete,
            SecurityRoleRight.AttachmentRole_ViewAttachment, SecurityRoleRight.AttachmentRole_EditAttachment,
            SecurityRoleRight.HandbookRole_ViewHandbook, SecurityRoleRight.HandbookRole_EditHandbook,
            SecurityRoleRight.ConnectionRole_Order, SecurityRoleRight.ApplicationRole_EditLaunchProfiles, SecurityRoleRight.ApplicationRole_EditLogging,
        };

        [UI]
        private readonly ListStore storeRights = null;
        [UI]
        private readonly ListStore storeRoles = null;

        public BatchGrantPermissionWindow(ISecurityManager manager, IEnumerable<SecurityRoleRight> rights) : this(manager, rights, BuilderHelper.CreateBuilder())
        {
        }

        private BatchGrantPermissionWindow(ISecurityManager manager, IEnumerable<SecurityRoleRight> rights, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            // Only a null list falls back to EntryRights; an empty list gives an empty rights
            // pane.
            foreach (var right in rights ?? EntryRights)
            {
                this.storeRights.AppendValues(false, LocalizationManager.GetEnumText(right), right);
            }

            // A null manager, or a null result from GetRoles, gives no role rows.
            foreach (var role in manager?.GetRoles() ?? new Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[0])
            {
                this.storeRoles.AppendValues(false, role.Display ?? role.Name, role.Name);
            }

            foreach (var user in manager?.GetUsers() ?? new Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[0])
            {
                var display = user.Display ?? user.Name;
                // Users share the roles store, so their value carries the ID after a bar to tell
                // them from role names: a user shown as "ops" with ID 7 gives "ops|7". The shown
                // part is Name when Display is null.
                this.storeRoles.AppendValues(false, display, $"{display}|{user.ID}");
            }
        }

        public SecurityRoleRight[] Rights => Selected<SecurityRoleRight>(this.storeRights);

        /// <summary>
        /// The roles (by name) and users (as "name|id") ticked.
        /// </summary>
        public string[] Roles => Selected<string>(this.storeRoles);

        /// <summary>
        /// Walks every row and collects column 2 of the ticked ones. The cast unboxes, so T must be
        /// the exact type stored in that column of the given store.
        /// </summary>
        private static T[] Selected<T>(ListStore store)
        {
            var values = new List<T>();
            store.Foreach((model, path, iter) =>
            {
                if ((bool)model.GetValue(iter, ColumnSelected))
                {
                    values.Add((T)model.GetValue(iter, ColumnValue));
                }

                // Returning false keeps Foreach going, so every row is visited.
                return false;
            });
            return values.ToArray();
        }

        private static void Toggle(ListStore store, string path)
        {
            // The toggle's path is a row index string, such as "2" for the third row; a path with
            // no row changes nothing.
            if (store.GetIterFromString(out var iter, path))
            {
                store.SetValue(iter, ColumnSelected, !(bool)store.GetValue(iter, ColumnSelected));
            }
        }

        private void OnRightToggled(object sender, ToggledArgs args) => Toggle(this.storeRights, args.Path);

        private void OnRoleToggled(object sender, ToggledArgs args) => Toggle(this.storeRoles, args.Path);
    }
}
