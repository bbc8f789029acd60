using Client.Helpers;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;

namespace Client.Views.Connections.ConnectionSettings.WebBrowserConnectionSettings
{
    /// <summary>
    /// Page of the web browser settings notebook for a custom sign-in: the script the browser
    /// runs on the site's page to fill and send its sign-in form.
    /// </summary>
    public class WebBrowserAuthenticationCustomView : Box, ISettingPage
    {
        private readonly Connection connection;

#pragma warning disable 0649
        [Builder.Object] private readonly TextView txtCustomScript;
#pragma warning restore 0649

        public WebBrowserAuthenticationCustomView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }

        private WebBrowserAuthenticationCustomView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.connection = connection;

            txtCustomScript.Buffer.Text = connection.Web.CustomJavaScript ?? string.Empty;
        }

        public bool Save()
        {
            connection.Web.CustomJavaScript = txtCustomScript.Buffer.Text;
            return true;
        }
    }
}
