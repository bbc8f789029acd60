/*
 * Exercises RDMSConnectionDataSource against a local server reached through a fresh URL in each
 * test, so tests never share server state. SignIn makes the source the program's current one and
 * logs in; most tests then save or change data, read it back and finish with Logoff. Dialogs
 * raised during sign-in, both refusal messages and second-factor prompts, are answered by handlers
 * registered through GtkProgram.Run before Login is called. Dispose puts back the data source
 * captured when the test class was built.
 */
namespace Client.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.Business.Options;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.Server.ApiWrapper;
    using OtpNet;
    using Xunit;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The server data source against the local server of stubs/DaldevelServer, signed in from a
    /// thread other than the GTK one while the program runs, as the program does.
    /// </summary>
    [Collection("Gtk")]
    public class ServerDataSourceTests : IDisposable
    {
        /// <summary>
        /// Captured when the test class is constructed, before any test replaces
        /// DataSourceService.DataSource.
        /// </summary>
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
            // The ID assigned to the entry when it was saved must come back along with its name,
            // group and host.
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
            // Logging off first checks that a bad password is refused even on a source that was
            // signed in before.
            dataSource.Logoff();

            dataSource.Password = "wrong";
            Assert.Equal(ServerLoginResult.Failed, this.Refused(dataSource));
            Assert.False(dataSource.IsLogged);

            // A second source whose password differs from the right one only by its last
            // character, which must also be refused.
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
            // Registered before Login, so the refusal message box is captured and closed; if none
            // appears, shown stays null and the assertion below fails.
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
            // After two saves there is a single history entry, and the editable settings are the
            // second, default ones, with AllowVirtualGroups off.
            dataSource.SaveDataSourceSettings(new DataSourceSettings());
            Assert.Single(dataSource.GetDataSourceSettingHistories());
            Assert.False(dataSource.GetEditDataSourceSettings().AllowVirtualGroups);

            var permissions = dataSource.GetPermissionsProvider();
            // Disables the ViewLogs right for the Auditors role; SavePermissions sends it, and a
            // freshly fetched provider reads it back.
            permissions.SetPermissions(new PermissionDataSourceSecurityRoleInfo(SecurityRoleDataSourceRight.ViewLogs) { Override = SecurityRoleOverride.Disable, Roles = "Auditors" });
            dataSource.SavePermissions(permissions);
            var saved = dataSource.GetPermissionsProvider().GetPermissions(SecurityRoleDataSourceRight.ViewLogs);
            Assert.Equal((SecurityRoleOverride.Disable, "Auditors"), (saved.Override, saved.Roles));

            var request = new AccessRequestEntity { ConnectionID = Guid.NewGuid(), Message = "Maintenance" };
            dataSource.CreateAccessRequest(request);
            Assert.Equal(AccessRequestStatus.Pending, dataSource.GetAccessRequests().Single().Status);
            // Approved while signed in as admin, which is why AuthorizedBy reads admin.
            dataSource.ApproveAccessRequest(request.ID, "Granted", null, null);
            var approved = dataSource.GetAccessRequest(request.ID);
            Assert.Equal((AccessRequestStatus.Approved, "admin"), (approved.Status, approved.AuthorizedBy));
            dataSource.Logoff();
        }

        [Fact]
        public void AnEntrySavedOnTheServerShowsInTheTreeAtOnce()
        {
            var dataSource = SignIn(NewServer(), "admin", "S3cret!");
            var entry = new Connection { Name = "Wiki", ConnectionType = ConnectionType.WebBrowser };
            dataSource.SaveConnection(entry);

            var shown = this.program.Run(() =>
            {
                // Runs on the GTK thread because it touches the main window; RefreshView(true)
                // reloads the tree so the new entry can be selected by ID.
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(entry.ID);
                // Yields null when no entry is selected, which makes the assertion fail.
                return UIManager.FrmMain.TreeSource.CurrentConnection?.Name;
            });
            Assert.Equal("Wiki", shown);
            dataSource.Logoff();
        }

        [Fact]
        public void TheRootDashboardLinksApproveAndRejectAccessRequests()
        {
            var dataSource = SignIn(NewServer(), "admin", "S3cret!");
            // Only this request has an expiry, and the check below requires approval to leave it
            // unchanged.
            var granted = new AccessRequestEntity { ConnectionID = Guid.NewGuid(), ExpirationDate = DateTime.UtcNow.AddHours(2) };
            var refused = new AccessRequestEntity { ConnectionID = Guid.NewGuid() };
            dataSource.CreateAccessRequest(granted);
            dataSource.CreateAccessRequest(refused);

            var approve = ProtocolHandlerManager.GenerateAccessRequestUri(ProtocolHandlerAction.Approve, granted.ID);
            var reject = ProtocolHandlerManager.GenerateAccessRequestUri(ProtocolHandlerAction.Reject, refused.ID);
            // The page must list the request ID and an Approve link.
            var html = this.program.Run(() => RootDashboardOverviewManager.GenerateHtml(true, false));
            Assert.Contains(granted.ID.ToString(), html);
            Assert.Contains("/>Approve</a>", html);

            // Following the generated URIs approves one request and rejects the other, as clicking
            // the dashboard links would.
            NavigationInternalManager.Navigate(new Uri(approve));
            NavigationInternalManager.Navigate(new Uri(reject));
            Assert.Equal((AccessRequestStatus.Approved, granted.ExpirationDate), (dataSource.GetAccessRequest(granted.ID).Status, dataSource.GetAccessRequest(granted.ID).ExpirationDate));
            Assert.Equal(AccessRequestStatus.Denied, dataSource.GetAccessRequest(refused.ID).Status);
            dataSource.Logoff();
        }

        [Fact]
        public void UsersWithDuoOrEmailAreAskedForTheirSecondFactorAndAWrongOneIsRefused()
        {
            // Base32 device secret shared by the store.json written below and the time-based code
            // computed for the second sign-in.
            const string secret = "JBFHX9CSUMMI2IFV";
            var server = NewServer();
            SignIn(server, "admin", "S3cret!").Logoff();
            // The directory is named after the API host set in the store below, and its store.json
            // lists the same integration key, secret key and device.
            var duo = Directory.CreateDirectory(Path.Combine(FileService.LocalApplicationDirectory, "LocalDuo", "api-team.duo.test")).FullName;
            File.WriteAllText(Path.Combine(duo, "store.json"), $$"""
                {"IntegrationKey":"DITEAM","SecretKey":"team","Users":[{"Name":"dana","Status":0,"Devices":[{"Device":"DP1","Secret":"{{secret}}"}]}]}
                """);
            var store = new LocalServerStore(server);
            var duoUser = NewUser("dana", TwoFactorAuthenticationType.Duo, "dana");
            // The device name DP1 ties the stored user to the device listed in store.json.
            duoUser.DuoDevices.Add(new LocalServerStore.StoredDuoDevice { Device = "DP1", DisplayName = "Phone" });
            store.Write(data =>
            {
                (data.DuoApiHostname, data.DuoIntegrationKey, data.DuoSecretKey) = ("api-team.duo.test", "DITEAM", "team");
                data.Users.Add(duoUser);
                data.Users.Add(NewUser("erin", TwoFactorAuthenticationType.Email, null));
            });
            // Returns the last word of the newest message in the store's outbox, where the emailed
            // code sits.
            string Mailed() => store.Read(data => data.Outbox.Last().Body.Split(' ').Last());

            var dana = new RDMSConnectionDataSource { Server = server, UserName = "dana", Password = "pw" };
            // A fixed wrong code is refused, and the result reports that the second factor is
            // still required.
            Assert.Equal(ServerLoginResult.TwoFactorRequired, this.SignInAnswering(dana, () => "000000", true));
            // A time-based code computed from the shared secret is accepted.
            Assert.Equal(ServerLoginResult.Success, this.SignInAnswering(dana, () => new Totp(Base32Encoding.ToBytes(secret)).ComputeTotp(), false));
            var erin = new RDMSConnectionDataSource { Server = server, UserName = "erin", Password = "pw" };
            // Always picks a code different from the mailed one: 111111 if the mail holds 000000,
            // otherwise 000000.
            Assert.Equal(ServerLoginResult.TwoFactorEmailRequired, this.SignInAnswering(erin, () => Mailed() == "000000" ? "111111" : "000000", true));
            // Mailed is passed as the answer itself, so the code is read when the prompt appears,
            // after the login has sent the mail.
            Assert.Equal(ServerLoginResult.Success, this.SignInAnswering(erin, Mailed, false));
            Assert.True(erin.IsLogged);
            erin.Logoff();
        }

        [Fact]
        public void OptionSensitiveRoundTripsItsDataSourcesAndLocalUserSettings()
        {
            // Built in memory and round-tripped through string serialization; no file is involved.
            var options = new OptionSensitive();
            options.AddDataSource(new SQLiteConnectionDataSource { Name = "Local", Database = "/tmp/Connections.db" });
            options.AddDataSource(new RDMSConnectionDataSource { Name = "Team", Server = "https://team.test/dvls", UserName = "jane", Password = "pw" });
            options.LocalUserSettings = new[] { ("team-jane", new DataSourceUserSettings { BitwardenUsername = "jane@team.test" }) };

            var read = SerializationManager.LoadObjectFromString<OptionSensitive>(SerializationManager.SaveObjectToString(options));

            // The order and concrete types of the data sources must survive the round trip, not
            // only their common base type.
            var sqlite = Assert.IsType<SQLiteConnectionDataSource>(read.DataSources[0]);
            var server = Assert.IsType<RDMSConnectionDataSource>(read.DataSources[1]);
            Assert.Equal(("Local", "/tmp/Connections.db"), (sqlite.Name, sqlite.Database));
            Assert.Equal(("Team", "https://team.test/dvls", "jane", "pw"), (server.Name, server.Server, server.UserName, server.Password));
            var local = Assert.Single(read.LocalUserSettings);
            // LocalUserSettings holds named tuples, read back through the element names
            // dataSourceIdOrUserId and userSettings.
            Assert.Equal(("team-jane", "jane@team.test"), (local.dataSourceIdOrUserId, local.userSettings.BitwardenUsername));
        }

        private static LocalServerStore.StoredUser NewUser(string name, TwoFactorAuthenticationType type, string account)
        {
            var user = new LocalServerStore.StoredUser { Name = name, Email = name + "@team.test", TwoFactorType = type, TwoFactorAccount = account };
            // Every user made here gets the password pw, which the sign-ins above use.
            LocalServerStore.SetPassword(user, "pw");
            return user;
        }

        /// <summary>
        /// Signs in from a worker thread, giving the answer when the second factor is asked and
        /// closing the refusal when one is expected.
        /// </summary>
        private ServerLoginResult SignInAnswering(RDMSConnectionDataSource dataSource, Func<string> answer, bool refused)
        {
            // The filter passes over message boxes, so this handler takes only the code prompt and
            // any refusal box goes to the nested handler.
            this.program.Run(() => Ui.WhenShown<Gtk.Dialog>(
                dialog =>
                {
                    // Single requires the prompt to have exactly one entry.
                    Ui.Entries(dialog).Single().Text = answer();
                    if (refused)
                    {
                        // Registered before the prompt is answered, so the refusal that follows a
                        // wrong code is closed.
                        Ui.WhenShown<Gtk.MessageDialog>(message => message.Respond(Gtk.ResponseType.Ok));
                    }

                    dialog.Respond(Gtk.ResponseType.Ok);
                },
                dialog => dialog is not Gtk.MessageDialog));
            DataSourceService.DataSource = dataSource;
            // Login runs on a worker thread and its result is awaited, leaving the GTK thread free
            // to show and answer the dialogs.
            return Task.Run(() => dataSource.Login(true)).Result;
        }

        /// <summary>
        /// A fresh GUID in the host name gives each test its own server and its own store.
        /// </summary>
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
