/*
 * Lists every user of the manager, sorted by name without case in the current culture, with a tick
 * set when that user's group infos already hold this group. Toggling a row flips its tick. OK
 * gathers the IDs of the ticked rows and sends them to the manager in one call; the dialog closes
 * only when that call does not throw.
 */
namespace Client.Windows.Management
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// Picks the users assigned to a security group, who see the entries placed in it. OK saves
    /// the assignment through the manager.
    /// </summary>
    public class SecurityGroupInfoAssignWindow : BaseModalDialog
    {
        private const int ColumnAssigned = 0;
        /// <summary>
        /// Column 1 holds the shown name; column 2 holds the user entity, whose ID is read back on
        /// OK.
        /// </summary>
        private const int ColumnUser = 2;

        [UI]
        private readonly ListStore storeUsers = null;

        private readonly ISecurityManager manager;
        private readonly GroupInfoEntity groupInfo;

        public SecurityGroupInfoAssignWindow(ISecurityManager manager, GroupInfoEntity groupInfo) : this(manager, groupInfo, BuilderHelper.CreateBuilder())
        {
        }

        private SecurityGroupInfoAssignWindow(ISecurityManager manager, GroupInfoEntity groupInfo, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            this.manager = manager;
            this.groupInfo = groupInfo;
            this.Title = $"{this.Title} - {groupInfo.Name}";
            // A null user list from the manager leaves the list empty.
            foreach (var user in (manager.GetUsers() ?? new UserEntity[0]).OrderBy(u => u.Name, StringComparer.CurrentCultureIgnoreCase))
            {
                // One group-info lookup per user; a user with no display text is shown by name.
                this.storeUsers.AppendValues(manager.GetUserGroupInfos(user.ID).Contains(groupInfo.ID), string.IsNullOrEmpty(user.Display) ? user.Name : user.Display, user);
            }
        }

        private void OnAssignedToggled(object sender, ToggledArgs args)
        {
            // A path that no longer maps to a row is ignored.
            if (this.storeUsers.GetIter(out var iter, new TreePath(args.Path)))
            {
                this.storeUsers.SetValue(iter, ColumnAssigned, !(bool)this.storeUsers.GetValue(iter, ColumnAssigned));
            }
        }

        private void OnOk(object sender, EventArgs args)
        {
            var assigned = new List<Guid>();
            // Returning false keeps the walk going, so every row is checked.
            this.storeUsers.Foreach((model, path, iter) =>
            {
                if ((bool)model.GetValue(iter, ColumnAssigned))
                {
                    assigned.Add(((UserEntity)model.GetValue(iter, ColumnUser)).ID);
                }

                return false;
            });

            try
            {
                // The array is sent even when empty, which is the case when no row is ticked.
                this.manager.SaveGroupInfoUsers(this.groupInfo.ID, assigned.ToArray());
            }
            catch (Exception exception)
            {
                // On failure the dialog stays open with its ticks kept, so OK can be pressed
                // again.
                UIManager.ShowErrorMessage(exception.Message);
                return;
            }

            this.Respond(ResponseType.Ok);
        }
    }
}
