/*
 * Drives the dashboard action buttons of the main window and checks what they copy, open or score.
 * Each test saves its own connections through Save, which records them so Dispose can delete them
 * and put the tree back on the root. Show selects a node and refreshes the dashboard. Action finds
 * a visible action by its title label. Click presses that action's button, and Copy clicks it and
 * then reads the clipboard. Show, Action and Copy are internal static so other tests can reuse
 * them, and they are called inside program.Run here.
 */
namespace Client.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Client.Views.Connections;
    using Client.Views.Controls.Dashboard;
    using Client.Views.Dashboard;
    using Client.Views.DataSourceSettings.GeneralDataSourceSettings;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using OtpNet;
    using Xunit;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The action buttons of the dashboards, clicked in the main window: copy actions of data
    /// entries, one-time passwords, opening and closing a folder's sessions, and the security
    /// dashboard of the root.
    /// </summary>
    [Collection("Gtk")]
    public class DashboardActionTests : IDisposable
    {
        private readonly GtkProgram program;
        /// <summary>
        /// Every connection a test saved, in order. Dispose deletes each one so later tests in the
        /// Gtk collection start from the same data source.
        /// </summary>
        private readonly System.Collections.Generic.List<Connection> saved = new System.Collections.Generic.List<Connection>();

        public DashboardActionTests(GtkProgram program) => this.program = program;

        public void Dispose()
        {
            // Deleting first and then refreshing with a selection of Guid.Empty leaves the main
            // window on the root, so no deleted node stays selected.
            this.saved.ForEach(connection => DataSourceService.DataSource.DeleteConnection(connection));
            this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(Guid.Empty);
            });
        }

        /// <summary>
        /// Saves each connection to the current data source and remembers it for Dispose. The tree
        /// is refreshed once at the end, so Show can select the new nodes.
        /// </summary>
        private void Save(params Connection[] connections)
        {
            foreach (var connection in connections)
            {
                DataSourceService.DataSource.SaveConnection(connection);
                this.saved.Add(connection);
            }

            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }

        /// <summary>
        /// RefreshDashboard follows SelectConnection so the dashboard read back is the one for id.
        /// Guid.Empty is passed for the root.
        /// </summary>
        internal static BaseDashboardView Show(Guid id)
        {
            UIManager.FrmMain.SelectConnection(id);
            UIManager.FrmMain.RefreshDashboard();
            return Ui.Field<BaseDashboardView>(UIManager.FrmMain, "dashboard");
        }

        /// <summary>
        /// Looks only at the visible action items of the current dashboard's action list and
        /// matches their title label exactly. SingleOrDefault gives null when no visible item has
        /// that title, which the tests use to assert that an action is absent. It throws if two
        /// visible items share the title.
        /// </summary>
        internal static DashboardActionItem Action(string title)
            => Ui.Field<DashboardActionList>(Ui.Field<BaseDashboardView>(UIManager.FrmMain, "dashboard"), "actionList").Children.OfType<DashboardActionItem>()
                .SingleOrDefault(item => item.Visible && Ui.Field<Label>(item, "lblTitle").Text == title);

        /// <summary>
        /// The title must match exactly one visible item for its button to be pressed.
        /// </summary>
        private static void Click(string title) => Ui.Field<Button>(Action(title), "button").Click();

        /// <summary>
        /// The clipboard is read right after the click, so the action must have written its text
        /// before Click returns.
        /// </summary>
        internal static string Copy(string title)
        {
            Click(title);
            return ClipboardManager.GetText();
        }

        [Fact]
        public void AnEntryCopiesTheOneTimePasswordItsSettingsGiveAndItsCredentials()
        {
            // One base32 secret, shared by the entry's OTP settings and the reference Totp below,
            // so both compute codes from the same key.
            const string Key = "JBSWY3DPEHPK3PXP";
            var own = new Connection { Name = "Portal", ConnectionType = ConnectionType.WebBrowser, HostUserName = "jane", HostPassword = "pw" };
            // Specific mode keeps the key on the entry itself, here with 8 digits and SHA-256.
            own.OTP.SourceMode = CredentialSourceMode.Specific;
            own.OTP.Key = Key;
            own.OTP.CodeSize = OTPCodeSize.OTPCodeSize8;
            own.OTP.HashAlgorithm = OTPHashAlgorithm.SHA256;
            var borrowing = new Connection { Name = "Portal admin", ConnectionType = ConnectionType.WebBrowser };
            // Repository mode points at another entry by its ID string, so this entry's copied
            // code is expected to match the first entry's code.
            borrowing.OTP.SourceMode = CredentialSourceMode.Repository;
            borrowing.OTP.ConnectionID = own.ID.ToString();
            // An entry with no OTP settings, used to check that no "View one-time password" action
            // is shown for it.
            var none = new Connection { Name = "Plain", ConnectionType = ConnectionType.WebBrowser };
            var database = new Connection { Name = "Database", ConnectionType = ConnectionType.Credential };
            // A credential of the connection-string kind. Its copied user name and password must
            // be read out of the string, giving dbadmin and S3cret.
            database.Credentials.CredentialType = CredentialResolverConnectionType.ConnectionString;
            database.Credentials.ConnectionString = "Server=db;User ID=dbadmin;Password=S3cret";
            this.Save(own, borrowing, none, database);

            // The reference generator uses 30-second steps, SHA-256 and 8 digits, matching the
            // entry's settings.
            var totp = new Totp(Base32Encoding.ToBytes(Key), 30, OtpHashMode.Sha256, 8);
            // A code is computed before and after the UI work, and the copied code must equal one
            // of the two. A step boundary crossed during the run, say 29.9 s into a 30 s step,
            // therefore does not fail the test.
            var before = totp.ComputeTotp();
            // All UI steps run in one program.Run call, each Show followed by the copies for that
            // entry. The results come back as a tuple and are asserted outside.
            var copied = this.program.Run(() =>
            {
                Show(own.ID);
                var ownCode = Copy("Copy one-time password");
                var credentials = Copy("Copy user name and password");
                Show(borrowing.ID);
                var borrowedCode = Copy("Copy one-time password");
                Show(database.ID);
                var record = Copy("Copy user name and password");
                Show(none.ID);
                return (ownCode, credentials, borrowedCode, record, noneHasCode: Action("View one-time password") != null);
            });
            var after = totp.ComputeTotp();

            Assert.Contains(copied.ownCode, new[] { before, after });
            Assert.Contains(copied.borrowedCode, new[] { before, after });
            // Credentials are copied as the user name and the password joined by
            // Environment.NewLine.
            Assert.Equal("jane" + Environment.NewLine + "pw", copied.credentials);
            Assert.Equal("dbadmin" + Environment.NewLine + "S3cret", copied.record);
            Assert.False(copied.noneHasCode);
        }

        [Fact]
        public void AFolderOpensItsSessionsAndClosesThem()
        {
            var folder = new Connection { Name = "Jobs", Group = "Jobs", ConnectionType = ConnectionType.Group };
            // Each job touches its own marker file in the program's home and then sleeps. A marker
            // proves the job started, and the sleep keeps its session open until it is closed.
            var marks = new[] { "a", "b" }.Select(name => Path.Combine(this.program.Home, "opened-" + name)).ToArray();
            var jobs = marks.Select(mark => new Connection { Name = mark, Group = "Jobs", ConnectionType = ConnectionType.CommandLine, CommandLine = $"touch '{mark}'; sleep 60" }).ToArray();
            // A data entry in the same folder. It is left out of the expected sessions, which are
            // compared against the job IDs only.
            var note = new Connection { Name = "Note", Group = "Jobs", ConnectionType = ConnectionType.DataEntry };
            this.Save(jobs.Append(folder).Append(note).ToArray());

            var sessions = this.program.Run(() =>
            {
                Show(folder.ID);
                // Close session stays hidden while the folder has no open session and appears once
                // Open has run.
                Assert.Null(Action("Close session"));
                Click("Open");
                Assert.NotNull(Action("Close session"));
                // Each opened session carries the ID of the entry it came from as
                // OriginalConnectionID, which is compared below.
                return ActionManager.GetOpenedSessions(folder);
            });
            // Both sides are sorted, so the order in which sessions are listed does not matter.
            Assert.Equal(jobs.Select(job => job.ID.ToString()).OrderBy(id => id), sessions.Select(session => session.OriginalConnectionID).OrderBy(id => id));
            // The markers are polled for up to 10 seconds outside program.Run, since the commands
            // run as separate processes.
            Assert.True(SpinWait.SpinUntil(() => marks.All(File.Exists), TimeSpan.FromSeconds(10)));

            this.program.Run(() =>
            {
                Click("Close session");
                Assert.Null(Action("Close session"));
            });
            // Closing must end every session's process, each within 5 seconds.
            Assert.All(sessions, session => Assert.True(session.Process.WaitForExit(5000)));
        }

        [Fact]
        public void AFolderOnlyNamedInItsEntriesPathGetsTheFolderDashboard()
        {
            // The entry names a folder "Loose" only through its Group. No folder connection is
            // saved for it.
            this.Save(new Connection { Name = "Loose note", Group = "Loose", ConnectionType = ConnectionType.DataEntry });
            var dashboard = this.program.Run(() =>
            {
                // The tree is walked until the first row whose column 0 reads Loose. That row is
                // selected, and returning true from the Foreach callback stops the walk there.
                Ui.Field<TreeStore>(UIManager.FrmMain, "storeEntries").Foreach((model, path, iter) =>
                {
                    var found = (string)model.GetValue(iter, 0) == "Loose";
                    if (found)
                    {
                        Ui.Field<TreeView>(UIManager.FrmMain, "tvEntries").Selection.SelectIter(iter);
                    }

                    return found;
                });
                // The dashboard is refreshed by hand after the selection change, as Show does
                // after SelectConnection.
                UIManager.FrmMain.RefreshDashboard();
                return (view: Ui.Field<BaseDashboardView>(UIManager.FrmMain, "dashboard"), open: Action("Open") != null);
            });
            // A folder known only from a path still gets the group dashboard and its Open action.
            Assert.IsType<DashboardGroupView>(dashboard.view);
            Assert.True(dashboard.open);
        }

        [Fact]
        public void TheRootDashboardScoresTheSettingsItsDataSourceHas()
        {
            var dataSource = DataSourceService.DataSource;
            // The current settings are captured so the finally block can put them back, whatever
            // the test changes.
            var settings = dataSource.GetDataSourceSettings();
            var tabs = this.program.Run(() =>
            {
                // RefreshView(false) and then Show(Guid.Empty) put up the root dashboard. Its
                // secondary view's notebook holds the tabs whose labels are read.
                UIManager.FrmMain.RefreshView(false);
                var notebook = Ui.Field<Notebook>(Show(Guid.Empty).SecondaryView, "notebookViews");
                return notebook.Children.Select(page => notebook.GetTabLabelText(page)).ToArray();
            });
            Assert.Contains("Security dashboard", tabs);

            // The score before the change is kept for comparison. The MasterkeyConfigured item is
            // expected among the listed items already.
            var before = SecurityDashboardService.GetSecurityDashboardInfo();
            Assert.Contains(before.Weakness, weakness => weakness.Id == (int)SecurityDashboardWeakness.MasterkeyConfigured);
            try
            {
                this.program.Run(() =>
                {
                    // The handler sets the allow-password-variable box to the stored
                    // DisablePasswordVariable value, which turns the setting to the opposite of
                    // what was stored, and then saves with OK.
                    Ui.WhenShown<DataSourceSettingsWindow>(window =>
                    {
                        var page = Ui.Field<Stack>(window, "stack").Children.OfType<SecurityDataSourceSettingsView>().Single();
                        Ui.Field<CheckButton>(page, "chkAllowPasswordVariable").Active = settings.DisablePasswordVariable;
                        Ui.Button(window, "OK").Click();
                    });
                    // The handler is registered before ShowDataSourceSettings opens the window, so
                    // it is in place when the window appears.
                    ActionManager.ShowDataSourceSettings();
                });
                // Turning the setting moves the total by 40. If password variables were disabled
                // and become allowed, the total drops by 40; otherwise it rises by 40.
                Assert.Equal(settings.DisablePasswordVariable ? -40 : 40, SecurityDashboardService.GetSecurityDashboardInfo().TotalScore - before.TotalScore);
            }
            finally
            {
                // The original settings are saved back and the connection manager reloads them, so
                // later tests see the data source as it was even when an assert fails.
                DataSourceManager.SaveDataSourceSettings(dataSource, settings);
                ConnectionManager.RefreshDataSourceSettings();
            }

            // A Hub keeps no data source settings and no master key: its offline mode and its
            // address are checked.
            var hub = SecurityDashboardService.GetSecurityDashboardInfo(new HubConnectionDataSource { HubHost = "http://hub.test/" }, settings);
            // Scored from the given settings, the hub lists exactly these two items, in this
            // order.
            Assert.Equal(new[] { SecurityDashboardWeakness.AllowOffline, SecurityDashboardWeakness.HttpsEnabled }, hub.Weakness.Select(weakness => (SecurityDashboardWeakness)weakness.Id));
            // The hub scores 40 out of a possible 140.
            Assert.Equal((40, 140), (hub.TotalScore, hub.TotalScoreMax));
        }
    }
}
