using System;
using System.Linq;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using RemoteDesktopManager.AddOn;

namespace Client.Views.Connections
{
    /// <summary>
    /// What is done on the network before the entry's session opens: the VPN add-on it opens,
    /// with the host and credentials kept in the add-on's settings, and the ports knocked on, in
    /// order, through <see cref="PortKnocksView"/>.
    /// </summary>
    public class ConnectionVPNSettingsView : BaseConnectionSettingsView
    {
        [Builder.Object] private readonly Box boxPortKnocks = null;
        [Builder.Object] private readonly ComboBox cbVPN = null;
        [Builder.Object] private readonly Label lblHost = null;
        [Builder.Object] private readonly Label lblUserName = null;
        [Builder.Object] private readonly Label lblPassword = null;
        [Builder.Object] private readonly Label lblDomain = null;
        [Builder.Object] private readonly Entry txtHost = null;
        [Builder.Object] private readonly Entry txtUserName = null;
        [Builder.Object] private readonly Entry txtPassword = null;
        [Builder.Object] private readonly Entry txtDomain = null;

        private readonly Connection connection;
        private readonly PortKnocksView portKnocksView;

        /// <summary>
        /// The add-ons in the order of the combo box, after its first row, "None".
        /// </summary>
        private readonly BaseVPNAddOnOptional[] addOns;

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

            this.addOns = VPNTypeManager.Descriptors.Where(descriptor => ConnectionManager.DataSource?.IsVPNTypeSupported(descriptor) != false).Select(descriptor => descriptor.AddOn).ToArray();
            var store = (ListStore)this.cbVPN.Model;
            store.AppendValues(null, UIResources.lblNone);
            foreach (var addOn in this.addOns)
            {
                store.AppendValues(ImageResources.GetSvgImage(addOn.SvgName, ImagePaletteType.Color).ToPixbuf(), addOn.Name);
            }

            // Choosing the row loads the add-on's settings (LoadAddOnSettings).
            this.cbVPN.Active = Array.FindIndex(this.addOns, addOn => addOn.AddOnID == connection.VPN.AddOnID) + 1;
        }

        private BaseVPNAddOnOptional AddOn => this.cbVPN.Active > 0 ? this.addOns[this.cbVPN.Active - 1] : null;

        /// <summary>
        /// The settings the chosen add-on starts from: the entry's own when it is the entry's
        /// add-on, else none.
        /// </summary>
        private string Parameters => this.AddOn?.AddOnID == this.connection.VPN.AddOnID ? this.connection.VPN.Parameters ?? string.Empty : string.Empty;

        /// <summary>
        /// The chosen add-on is written with its own setters, which keep what it keeps; the host
        /// and credentials are left out when it offers none.
        /// </summary>
        public override bool Save()
        {
            this.connection.VPN.PortKnocks = this.portKnocksView.PortKnocks.ToArray();
            var addOn = this.AddOn;
            var parameters = this.Parameters;
            if (addOn != null)
            {
                parameters = Write(parameters, this.txtHost.Text, addOn.GetHost, addOn.SetHost);
                if (addOn.SupportCredentials)
                {
                    parameters = Write(parameters, this.txtUserName.Text, addOn.GetUserName, addOn.SetUserName);
                    parameters = Write(parameters, this.txtPassword.Text, addOn.GetPassword, addOn.SetPassword);
                    parameters = this.txtDomain.Visible ? Write(parameters, this.txtDomain.Text, addOn.GetDomain, addOn.SetDomain) : parameters;
                }
            }

            this.connection.VPN.AddOnID = addOn?.AddOnID ?? Guid.Empty;
            this.connection.VPN.Parameters = addOn == null ? null : parameters;
            return true;
        }

        /// <summary>
        /// Writes a value the user changed; one left as the add-on read it stays as it is kept
        /// (e.g. credentials an add-on keeps but does not give back).
        /// </summary>
        private static string Write(string parameters, string text, Func<string, string> get, Func<string, string, string> set)
            => text == (get(parameters) ?? string.Empty) ? parameters : set(parameters, text);

        /// <summary>
        /// True when the add-on has a setter of its own for the value, so that what is typed is
        /// kept; the base setters leave the settings unchanged.
        /// </summary>
        private static bool Writes(BaseVPNAddOnOptional addOn, string setter)
            => addOn != null && addOn.GetType().GetMethod(setter).DeclaringType != typeof(BaseVPNAddOnOptional);

        /// <summary>
        /// Shows what the chosen add-on reads back from its settings, each field only when the
        /// add-on keeps it: credentials only when it supports them, and the domain only when it
        /// has one.
        /// </summary>
        private void LoadAddOnSettings(object sender, EventArgs e)
        {
            var addOn = this.AddOn;
            var parameters = this.Parameters;
            this.txtHost.Text = addOn?.GetHost(parameters) ?? string.Empty;
            this.txtUserName.Text = addOn?.GetUserName(parameters) ?? string.Empty;
            this.txtPassword.Text = addOn?.GetPassword(parameters) ?? string.Empty;
            var domain = addOn?.GetDomain(parameters);
            this.txtDomain.Text = domain ?? string.Empty;

            var credentials = addOn?.SupportCredentials == true;
            this.lblHost.Visible = this.txtHost.Visible = Writes(addOn, nameof(addOn.SetHost));
            this.lblUserName.Visible = this.txtUserName.Visible = credentials && Writes(addOn, nameof(addOn.SetUserName));
            this.lblPassword.Visible = this.txtPassword.Visible = credentials && Writes(addOn, nameof(addOn.SetPassword));
            this.lblDomain.Visible = this.txtDomain.Visible = credentials && domain != null && Writes(addOn, nameof(addOn.SetDomain));
        }
    }
}
