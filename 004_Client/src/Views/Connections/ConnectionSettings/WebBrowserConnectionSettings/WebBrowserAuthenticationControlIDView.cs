using Client.Helpers;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;

namespace Client.Views.Connections.ConnectionSettings.WebBrowserConnectionSettings
{
    /// <summary>
    /// Page of the web browser settings notebook that names the HTML controls of the site's
    /// sign-in form (user name, password, submit button) by their IDs, for the sign-in form mode.
    /// </summary>
    public class WebBrowserAuthenticationControlIDView : Box, ISettingPage
    {
        private readonly Connection connection;

#pragma warning disable 0649
        [Builder.Object] private readonly Label lblUrl;
        [Builder.Object] private readonly Entry txtUserNameControlID;
        [Builder.Object] private readonly Entry txtPasswordControlID;
        [Builder.Object] private readonly Entry txtSubmitControlID;
#pragma warning restore 0649

        public WebBrowserAuthenticationControlIDView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }

        private WebBrowserAuthenticationControlIDView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.connection = connection;

            this.Url = connection.WebBrowserUrl;
            txtUserNameControlID.Text = connection.Web.UserNameControlID ?? string.Empty;
            txtPasswordControlID.Text = connection.Web.PasswordControlID ?? string.Empty;
            txtSubmitControlID.Text = connection.Web.SubmitControlID ?? string.Empty;
        }

        /// <summary>
        /// The address of the page whose controls are named; shown above the fields.
        /// </summary>
        public string Url
        {
            get => lblUrl.Text;
            set => lblUrl.Text = value ?? string.Empty;
        }

        public bool Save()
        {
            connection.Web.UserNameControlID = txtUserNameControlID.Text;
            connection.Web.PasswordControlID = txtPasswordControlID.Text;
            connection.Web.SubmitControlID = txtSubmitControlID.Text;
            return true;
        }
    }
}
