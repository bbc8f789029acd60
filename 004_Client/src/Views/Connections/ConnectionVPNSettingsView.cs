using System.Linq;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;

namespace Client.Views.Connections
{
    /// <summary>
    /// What is done on the network before the entry's session opens: the ports knocked on, in
    /// order, through <see cref="PortKnocksView"/>.
    /// </summary>
    public class ConnectionVPNSettingsView : BaseConnectionSettingsView
    {
        [Builder.Object] private readonly Box boxPortKnocks = null;

        private readonly Connection connection;
        private readonly PortKnocksView portKnocksView;

        public ConnectionVPNSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder())
        {
        }

        private ConnectionVPNSettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.connection = connection;
            this.portKnocksView = new PortKnocksView();
            this.boxPortKnocks.PackStart(this.portKnocksView, true, true, 0);
            this.portKnocksView.Show();
            this.portKnocksView.LoadSettings((connection.VPN.PortKnocks ?? new PortKnock[0]).OrderBy(knock => knock.SortPriority).ToArray());
        }

        public override bool Save()
        {
            this.connection.VPN.PortKnocks = this.portKnocksView.PortKnocks.ToArray();
            return true;
        }
    }
}
