/*
 * Translates the dialog, then fills its box with one groups view built on the given manager. All
 * listing and editing happens in that view.
 */
namespace Client.Windows.Management
{
    using Client.Helpers;
    using Client.Views.Management;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// The security groups of a data source, managed in a <see cref="SecurityGroupsView"/>.
    /// </summary>
    public class SecurityGroupsWindow : BaseModalDialog
    {
        [UI]
        private readonly Box boxSecurityGroups = null;

        public SecurityGroupsWindow(ISecurityManager manager) : this(manager, BuilderHelper.CreateBuilder())
        {
        }

        private SecurityGroupsWindow(ISecurityManager manager, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            // Packed to expand and fill, the view takes all of the box's room.
            this.boxSecurityGroups.PackStart(new SecurityGroupsView(manager), true, true, 0);
        }
    }
}
