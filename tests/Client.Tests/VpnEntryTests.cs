/*
 * Checks a connection's VPN settings end to end. Editing an entry through the blocking connection
 * editor stores the chosen add-on and its parameters, and the settings page shows or hides fields
 * per add-on. Opening an entry with a VPN tries the add-on first, reports the failure in a dialog
 * and in the log, and counts the entry on the dashboard. xUnit builds a new instance for every
 * test and disposes it afterwards. So each test gets its own web browser entry, saved and shown by
 * the constructor and deleted again by Dispose.
 */
namespace Client.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Client.Views.Connections;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using RemoteDesktopManager.AddOn;
    using Xunit;
    using Gtk = global::Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    [Collection("Gtk")]
    public class VpnEntryTests : IDisposable
    {
        private readonly GtkProgram program;
        private readonly Connection entry = new Connection { Name = "Intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example" };

        public VpnEntryTests(GtkProgram program)
        {
            this.program = program;
            DataSourceService.DataSource.SaveConnection(this.entry);
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }

        public void Dispose()
        {
            DataSourceService.DataSource.DeleteConnection(this.entry);
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }

        /// <summary>
        /// Selects the add-on of type T. Combo position 0 sits before the add-ons, so index i in
        /// addOns is position i + 1; for example, index 2 gives 3. A type missing from the list
        /// gives -1 + 1 = 0.
        /// </summary>
        private static void Choose<T>(ConnectionVPNSettingsView page)
            => Ui.Field<Gtk.ComboBox>(page, "cbVPN").Active = Array.FindIndex(Ui.Field<BaseVPNAddOnOptional[]>(page, "addOns"), addOn => addOn is T) + 1;

        private static Gtk.Entry Field(ConnectionVPNSettingsView page, string name) => Ui.Field<Gtk.Entry>(page, name);

        [Fact]
        public void TheVPNPageWritesTheChosenAddOnAndShowsWhatItGivesBack()
        {
            this.program.Run(() =>
            {
                // The editor blocks inside EditEntry, so this answer is armed first and fills the
                // VPN page once the window appears.
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    var page = Ui.Field<Gtk.Stack>(editor, "stack").Children.OfType<ConnectionVPNSettingsView>().Single();
                    Choose<CiscoAnyConnectVPNAddOn>(page);
                    (Field(page, "txtHost").Text, Field(page, "txtUserName").Text) = ("vpn.corp.example", "alice");
                    (Field(page, "txtPassword").Text, Field(page, "txtDomain").Text) = ("s3cret", "CORP");
                    Ui.Button(editor, "OK").Click();
                });
                ActionManager.EditEntry(DataSourceService.DataSource.Engine.FindConnection(this.entry.ID));
            });

            // Reloads the connection from the data source, so the assertions see what OK actually
            // stored.
            var saved = DataSourceService.DataSource.GetConnections().Single(c => c.ID == this.entry.ID);
            Assert.Equal(new Guid(CiscoAnyConnectVPNAddOn.ADDON_ID), saved.VPN.AddOnID);
            // The add-on parameters are kept as XML text, so the host appears as an element.
            Assert.Contains("<Host>vpn.corp.example</Host>", saved.VPN.Parameters);
            this.program.Run(() =>
            {
                var page = new ConnectionVPNSettingsView(saved);
                // A new page built from the saved connection reads the four values back in the
                // order they were typed.
                Assert.Equal(new[] { "vpn.corp.example", "alice", "s3cret", "CORP" }, new[] { "txtHost", "txtUserName", "txtPassword", "txtDomain" }.Select(name => Field(page, name).Text));

                // Only the fields that the add-on keeps are offered.
                Choose<ViscosityAddOn>(page);
                Assert.Equal((false, false), (Field(page, "txtHost").Visible, Field(page, "txtUserName").Visible));
                Choose<FortiClientAddOn>(page);
                Assert.Equal((false, false, false), (Field(page, "txtHost").Visible, Field(page, "txtUserName").Visible, Field(page, "txtPassword").Visible));

                // Sophos keeps credentials that it gives back only when they are set to be stored;
                // a save that changes nothing keeps them.
                Choose<SophosVPNAddOn>(page);
                Field(page, "txtUserName").Text = "bob";
                // Save writes into saved.VPN.Parameters, which both the next page and the final
                // assertion read.
                page.Save();
                var again = new ConnectionVPNSettingsView(saved);
                Assert.Equal(string.Empty, Field(again, "txtUserName").Text);
                again.Save();
                Assert.Contains("<AuthUserName>bob</AuthUserName>", saved.VPN.Parameters);
            });
        }

        [Fact]
        public void OpeningAnEntryWithAVPNOpensItsAddOnFirstAndTheDashboardCountsIt()
        {
            // Gives the entry a Cisco add-on whose parameters carry only a host, before it is
            // saved and reloaded into the main view.
            this.entry.VPN.AddOnID = new Guid(CiscoAnyConnectVPNAddOn.ADDON_ID);
            this.entry.VPN.Parameters = new CiscoAnyConnectVPNAddOn().SetHost(string.Empty, "vpn.corp.example");
            DataSourceService.DataSource.SaveConnection(this.entry);
            // Run hands back the dialog text and the dashboard HTML, so both are checked after the
            // GTK call returns.
            var (message, html) = this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(this.entry.ID);
                string text = null;
                // Captures the error dialog and confirms it so the Open action can finish.
                Ui.WhenShown<Gtk.MessageDialog>(dialog =>
                {
                    text = dialog.Text;
                    dialog.Respond(Gtk.ResponseType.Ok);
                });
                MenuTests.FindItem("Open").Activate();
                return (text, RootDashboardOverviewManager.GenerateHtml(false, false));
            });

            // The add-on opens no VPN here (Open gives no result), so the session is not opened.
            Assert.Equal("Unable to open VPN Cisco AnyConnect Secure Mobility Client.", message);
            // The same message is also written to the log file.
            Assert.Contains(message, File.ReadAllText(FileService.LogFileName));
            Assert.Contains("VPN (1)", html);

            var fromTemplate = new Connection();
            // With applyVPN true, the template copy takes the entry's VPN parameters unchanged.
            TemplateManager.ApplySpecificSettingsToTemplate(fromTemplate, this.entry, applyVPN: true);
            Assert.Equal(this.entry.VPN.Parameters, fromTemplate.VPN.Parameters);
        }
    }
}
