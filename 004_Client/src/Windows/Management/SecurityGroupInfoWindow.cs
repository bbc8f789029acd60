/*
 * Shows the group's name and description, a null one as empty. On OK both fields are trimmed and
 * the name is checked in two steps, first that it is given, then that it is unused. Only after
 * both checks pass are the values written back to the entity. A refusal leaves the group untouched
 * and the dialog open.
 */
namespace Client.Windows.Management
{
    using System;
    using System.Linq;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// Edits the name and description of a security group. OK writes them to the group once the
    /// name is given and no other group of the manager has it; the caller saves the group.
    /// </summary>
    public class SecurityGroupInfoWindow : BaseModalDialog
    {
        [UI]
        private readonly Entry txtName = null;
        [UI]
        private readonly Entry txtDescription = null;

        private readonly ISecurityManager manager;
        private readonly GroupInfoEntity groupInfo;

        public SecurityGroupInfoWindow(ISecurityManager manager, GroupInfoEntity groupInfo) : this(manager, groupInfo, BuilderHelper.CreateBuilder())
        {
        }

        private SecurityGroupInfoWindow(ISecurityManager manager, GroupInfoEntity groupInfo, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            this.manager = manager;
            this.groupInfo = groupInfo;
            this.txtName.Text = groupInfo.Name ?? string.Empty;
            this.txtDescription.Text = groupInfo.Description ?? string.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Trimming first means a name of only spaces counts as missing.
            var name = this.txtName.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                UIManager.ShowValidationMessage(MsgResources.TheNameIsRequired);
                return;
            }

            // The group's own ID is skipped, so renaming "Ops" to "ops" on the same group passes.
            // The comparison ignores case, so another group's "OPS" would refuse it. A null list
            // from the manager counts as no groups.
            if ((this.manager.GetAllGroupInfos() ?? new GroupInfoEntity[0]).Any(g => g.ID != this.groupInfo.ID && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                UIManager.ShowValidationMessage(string.Format(MsgResources.TheSecurityGroupXAlreadyExists, name));
                return;
            }

            // The entity changes only here, after both checks, so a refused or cancelled dialog
            // leaves it as it was.
            this.groupInfo.Name = name;
            this.groupInfo.Description = this.txtDescription.Text.Trim();
            this.Respond(ResponseType.Ok);
        }
    }
}
