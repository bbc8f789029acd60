/*
 * Adds the server address and credentials of a team server data source to the named panel. The
 * private constructor reuses the builder the base loaded, wraps its password field and button, and
 * fills the fields from the data source. Save trims the server and user name but keeps the
 * password as typed; validation wants a name, then a server.
 */
namespace Client.Views.DataSources
{
    using Client.Helpers;
    using Client.Views.Controls;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// The panel of a team server data source: its name, the server's address and the
    /// credentials it signs in with.
    /// </summary>
    public class RDMSConnectionView : NamedDataSourceView
    {
        [UI]
        private readonly Entry txtServer = null;
        [UI]
        private readonly Entry txtUserName = null;

        private readonly PasswordEntry txtPassword;

        public RDMSConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : this(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
        }

        private RDMSConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly, Builder builder) : base(dataSource, isReadOnly, builder)
        {
            // The button is made before the entry, which wires its click to toggle the entry's
            // visibility.
            var visibilityButton = new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordVisibility"));
            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), visibilityButton);
            this.txtServer.Text = this.ServerDataSource.Server ?? string.Empty;
            this.txtUserName.Text = this.ServerDataSource.UserName ?? string.Empty;
            this.txtPassword.Password = this.ServerDataSource.Password;
        }

        private RDMSConnectionDataSource ServerDataSource => (RDMSConnectionDataSource)this.ConnectionDataSource;

        private string Server => this.txtServer.Text.Trim();

        public override void Save()
        {
            base.Save();
            this.ServerDataSource.Server = this.Server;
            this.ServerDataSource.UserName = this.txtUserName.Text.Trim();
            this.ServerDataSource.Password = this.txtPassword.Password;
        }

        public override bool ValidateDataSource()
        {
            // The && stops at a missing name, so only one message is shown at a time.
            return base.ValidateDataSource() && this.Require(this.Server, MsgResources.TheServerIsRequired);
        }
    }
}
