/*
 * Logs into a server data source as admin, adds a security group through SecurityGroupsView, and
 * checks that the group is listed, stored on the server and assigned to admin. Two WhenShown
 * handlers are set up before the Add click. The first fills the info window; the second ticks the
 * first user in the assignment window that follows. A second part saves permissions for an entry
 * whose group the server does not know, and checks that the group ID is kept. Dispose only assigns
 * the captured source back and does not call Open on it.
 */
namespace Client.Tests.DataSources
{
    using System;
    using System.Linq;
    using Client.Views.Connections;
    using Client.Views.Management;
    using Client.Windows.Management;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;
    using Entry = global::Gtk.Entry;
    using ListStore = global::Gtk.ListStore;

    /// <summary>
    /// The security groups of the server data source, managed in SecurityGroupsView over
    /// the local server. The program's data source is given back at the end.
    /// </summary>
    [Collection("Gtk")]
    public class SecurityGroupsTests : IDisposable
    {
        private readonly GtkProgram program;
        private readonly BaseConnectionDataSource current = DataSourceService.DataSource;

        public SecurityGroupsTests(GtkProgram program) => this.program = program;

        public void Dispose() => DataSourceService.DataSource = this.current;

        [Fact]
        public void NewSecurityGroupIsSavedOnTheServerAndAssigned()
        {
            // The server URL carries a new GUID on each run. The exact-count checks below expect
            // this server to start with no groups.
            var dataSource = new RDMSConnectionDataSource { Name = "Team", Server = "https://server-" + Guid.NewGuid().ToString("N") + ".test/dvls", UserName = "admin", Password = "S3cret!" };
            DataSourceService.DataSource = dataSource;
            // Login(true) must succeed before Security is used; admin is read afterwards for the
            // assignment check.
            Assert.Equal(ServerLoginResult.Success, dataSource.Login(true));
            var admin = dataSource.Security.GetUser();

            string[] listed = null;
            this.program.Run(() =>
            {
                var view = new SecurityGroupsView(SecurityManager.DefaultManager);
                Ui.WhenShown<SecurityGroupInfoWindow>(window =>
                {
                    Ui.Field<Entry>(window, "txtName").Text = "Finance";
                    Ui.Field<Entry>(window, "txtDescription").Text = "Bank entries";
                    Ui.Button(window, "OK").Click();
                });

                // A new group goes straight on to the users assigned to it.
                Ui.WhenShown<SecurityGroupInfoAssignWindow>(window =>
                {
                    var users = Ui.Field<ListStore>(window, "storeUsers");
                    // Sets column 0 of the first row to true, which ticks that user. The check at
                    // the end expects this user to be admin.
                    users.GetIterFirst(out var row);
                    users.SetValue(row, 0, true);
                    Ui.Button(window, "OK").Click();
                });
                Ui.Button(view, "Add").Click();

                var store = Ui.Field<ListStore>(view, "storeSecurityGroups");
                // Reads column 1, the group name, from every row of the view's store before the
                // view is destroyed.
                listed = Enumerable.Range(0, store.IterNChildren()).Select(i => { store.IterNthChild(out var iter, i); return (string)store.GetValue(iter, 1); }).ToArray();
                view.Destroy();
            });

            Assert.Equal(new[] { "Finance" }, listed);
            var group = Assert.Single(dataSource.Security.GetAllGroupInfos());
            Assert.Equal(("Finance", "Bank entries"), (group.Name, group.Description));
            // GetUserGroupInfos gives group IDs, and admin must hold exactly the new group.
            Assert.Equal(new[] { group.ID }, dataSource.Security.GetUserGroupInfos(admin.ID));

            // An entry whose group is no longer on the server keeps it when its permissions are saved.
            var removedGroup = Guid.NewGuid();
            var entry = new Connection { Name = "Ledger", ConnectionType = ConnectionType.RDPConfigured, SecurityGroup = removedGroup };
            // Save must return true, and the unknown group ID must still be on the entry
            // afterwards.
            this.program.Run(() => Assert.True(new ConnectionPermissionsSettingsView(entry, false).Save()));
            Assert.Equal(removedGroup, entry.SecurityGroup);
            // Logs off at the end of the test.
            dataSource.Logoff();
        }
    }
}
