namespace Client.Tests
{
    using System;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.Business.Options;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Xunit;

    /// <summary>
    /// The server data source against the local server of stubs/DaldevelServer, signed in from a
    /// thread other than the GTK one while the program runs, as the program does.
    /// </summary>
    [Collection("Gtk")]
    public class ServerDataSourceTests : IDisposable
    {
        private readonly BaseConnectionDataSource current = DataSourceService.DataSource;

        private readonly GtkProgram program;

        public ServerDataSourceTests(GtkProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// Gives the program back the data source it had.
        /// </summary>
        public void Dispose() => DataSourceService.DataSource = this.current;

        [Fact]
        public void LogInSaveReadBackAndDeleteAnEntry()
        {
            var dataSource = SignIn(NewServer(), "admin", "S3cret!");

            var entry = new Connection { Name = "Mail server", Group = "Servers", ConnectionType = ConnectionType.Computer, Host = "mail01" };
            dataSource.SaveConnection(entry);
            dataSource.GetDataSourceSettings();
            var read = Assert.Single(dataSource.GetConnections());
            Assert.Equal((entry.ID, "Mail server", "Servers", "mail01"), (read.ID, read.Name, read.Group, read.Host));

            Assert.True(dataSource.DeleteConnection(read));
            dataSource.GetDataSourceSettings();
            Assert.Empty(dataSource.GetConnections());
            dataSource.Logoff();
        }

        [Fact]
        public void WrongPasswordIsRefusedAlsoAfterLogOff()
        {
            var server = NewServer();
            var dataSource = SignIn(server, "admin", "S3cret!");
            dataSource.Logoff();

            dataSource.Password = "wrong";
            Assert.Equal(ServerLoginResult.Failed, this.Refused(dataSource));
            Assert.False(dataSource.IsLogged);

            var other = new RDMSConnectionDataSource { Server = server, UserName = "admin", Password = "S3cret" };
            Assert.Equal(ServerLoginResult.Failed, this.Refused(other));
            Assert.False(other.IsLogged);
        }

        /// <summary>
        /// Signs in with credentials the server refuses, as its sign-in page would: the user is
        /// told so.
        /// </summary>
        private ServerLoginResult Refused(RDMSConnectionDataSource dataSource)
        {
            string shown = null;
            this.program.Run(() => Ui.WhenShown<Gtk.MessageDialog>(dialog =>
            {
                shown = dialog.Text;
                dialog.Respond(Gtk.ResponseType.Ok);
            }));
            var result = dataSource.Login(true);
            Assert.Equal(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, shown);
            return result;
        }

        [Fact]
        public void SettingsPermissionsAndAccessRequestsRoundTrip()
        {
            var dataSource = SignIn(NewServer(), "admin", "S3cret!");

            dataSource.SaveDataSourceSettings(new DataSourceSettings { AllowVirtualGroups = true });
            dataSource.SaveDataSourceSettings(new DataSourceSettings());
            Assert.Single(dataSource.GetDataSourceSettingHistories());
            Assert.False(dataSource.GetEditDataSourceSettings().AllowVirtualGroups);

            var permissions = dataSource.GetPermissionsProvider();
            permissions.SetPermissions(new PermissionDataSourceSecurityRoleInfo(SecurityRoleDataSourceRight.ViewLogs) { Override = SecurityRoleOverride.Disable, Roles = "Auditors" });
            dataSource.SavePermissions(permissions);
            var saved = dataSource.GetPermissionsProvider().GetPermissions(SecurityRoleDataSourceRight.ViewLogs);
            Assert.Equal((SecurityRoleOverride.Disable, "Auditors"), (saved.Override, saved.Roles));

            var request = new AccessRequestEntity { ConnectionID = Guid.NewGuid(), Message = "Maintenance" };
            dataSource.CreateAccessRequest(request);
            Assert.Equal(AccessRequestStatus.Pending, dataSource.GetAccessRequests().Single().Status);
            dataSource.ApproveAccessRequest(request.ID, "Granted", null, null);
            var approved = dataSource.GetAccessRequest(request.ID);
            Assert.Equal((AccessRequestStatus.Approved, "admin"), (approved.Status, approved.AuthorizedBy));
            dataSource.Logoff();
        }

        [Fact]
        public void OptionSensitiveRoundTripsItsDataSourcesAndLocalUserSettings()
        {
            var options = new OptionSensitive();
            options.AddDataSource(new SQLiteConnectionDataSource { Name = "Local", Database = "/tmp/Connections.db" });
            options.AddDataSource(new RDMSConnectionDataSource { Name = "Team", Server = "https://team.test/dvls", UserName = "jane", Password = "pw" });
            options.LocalUserSettings = new[] { ("team-jane", new DataSourceUserSettings { BitwardenUsername = "jane@team.test" }) };

            var read = SerializationManager.LoadObjectFromString<OptionSensitive>(SerializationManager.SaveObjectToString(options));

            var sqlite = Assert.IsType<SQLiteConnectionDataSource>(read.DataSources[0]);
            var server = Assert.IsType<RDMSConnectionDataSource>(read.DataSources[1]);
            Assert.Equal(("Local", "/tmp/Connections.db"), (sqlite.Name, sqlite.Database));
            Assert.Equal(("Team", "https://team.test/dvls", "jane", "pw"), (server.Name, server.Server, server.UserName, server.Password));
            var local = Assert.Single(read.LocalUserSettings);
            Assert.Equal(("team-jane", "jane@team.test"), (local.dataSourceIdOrUserId, local.userSettings.BitwardenUsername));
        }

        private static string NewServer() => "https://server-" + Guid.NewGuid().ToString("N") + ".test/dvls";

        private static RDMSConnectionDataSource SignIn(string server, string userName, string password)
        {
            var dataSource = new RDMSConnectionDataSource { Name = "Team", Server = server, UserName = userName, Password = password };
            DataSourceService.DataSource = dataSource;
            Assert.Equal(ServerLoginResult.Success, dataSource.Login(true));
            Assert.True(dataSource.IsLogged);
            return dataSource;
        }
    }
}
