namespace Client.Views.DataSources
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// The panel of a Hub data source: its name, the address of the Hub and the account that
    /// signs in to it.
    /// </summary>
    public class HubConnectionView : NamedDataSourceView
    {
        [UI]
        private readonly Entry txtHubHost = null;
        [UI]
        private readonly Entry txtUserName = null;

        public HubConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : base(dataSource, isReadOnly, BuilderHelper.CreateBuilder())
        {
            this.txtHubHost.Text = this.HubDataSource.HubHost ?? string.Empty;
            this.txtUserName.Text = this.HubDataSource.UserName ?? string.Empty;
        }

        private HubConnectionDataSource HubDataSource => (HubConnectionDataSource)this.ConnectionDataSource;

        public override void Save()
        {
            base.Save();
            this.HubDataSource.HubHost = this.txtHubHost.Text.Trim();
            this.HubDataSource.UserName = this.txtUserName.Text.Trim();
        }
    }
}
