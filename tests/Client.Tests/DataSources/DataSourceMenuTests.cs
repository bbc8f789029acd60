/*
 * Drives the data source menu, the root dashboard's administration buttons and the server data
 * source editor from the main window. The constructor keeps the current data source, the known
 * data sources and the configuration file's text. Dispose removes any data source not in that
 * list, restores the file and reopens the kept data source. DataSourceMenu reads the items of the
 * menu bar's data source submenu, and Item picks one of them by label. TreeRoot reads the text of
 * the tree's first row, which the tests expect to be the open data source's name.
 */
namespace Client.Tests.DataSources
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Client.Views.Controls;
    using Client.Views.Controls.Dashboard;
    using Client.Views.DataSources;
    using Client.Windows;
    using Client.Windows.Management;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using Xunit;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The data sources from the main window: the data source menu and the root dashboard's
    /// administration buttons. The program's data source, the sensitive options and their file
    /// are given back at the end.
    /// </summary>
    [Collection("Gtk")]
    public class DataSourceMenuTests : IDisposable
    {
        private readonly GtkProgram program;
        /// <summary>
        /// Captured when the test instance is built, before any test switches data sources.
        /// </summary>
        private readonly BaseConnectionDataSource current = DataSourceService.DataSource;
        /// <summary>
        /// The data sources known at the start. Dispose removes every data source not among them.
        /// </summary>
        private readonly BaseConnectionDataSource[] dataSources = DataSourceService.DataSources;
        private readonly string file = FileService.DefaultConfigurationFileName;
        private readonly string content;

        public DataSourceMenuTests(GtkProgram program)
        {
            this.program = program;
            // The file is read without an existence check, so the configuration file must exist
            // when a test starts.
            this.content = File.ReadAllText(this.file);
        }

        public void Dispose()
        {
            foreach (var dataSource in DataSourceService.DataSources.Except(this.dataSources))
            {
                OptionService.OptionSensitive.RemoveDataSource(dataSource);
            }

            File.WriteAllText(this.file, this.content);
            // Reopening the kept data source last puts the main window back on it after the
            // options and file are restored.
            this.program.Run(() => ActionManager.OpenDataSource(this.current));
        }

        private static MenuItem[] DataSourceMenu
            => ((Menu)Ui.Field<MenuBar>(UIManager.FrmMain, "menuBar").Children.OfType<MenuItem>().Single(item => item.Label == UIResources.gbDataSource).Submenu).Children.OfType<MenuItem>().ToArray();

        /// <summary>
        /// The label must match exactly one item of the submenu.
        /// </summary>
        private static MenuItem Item(string label) => DataSourceMenu.Single(item => item.Label == label);

        private static string TreeRoot
        {
            get
            {
                var store = Ui.Field<TreeStore>(UIManager.FrmMain, "storeEntries");
                // The store's first iterator is the root row, and column 0 holds its text.
                store.GetIterFirst(out var root);
                return (string)store.GetValue(root, 0);
            }
        }

        [Fact]
        public void AddedDataSourceIsChosenAtOnceAndTheCurrentOneIsMarked()
        {
            var database = Path.Combine(this.program.Home, "added.db");
            this.program.Run(() =>
            {
                // The kind picker offers SQLite first.
                Ui.WhenShown<Dialog>(picker => picker.Respond(ResponseType.Ok), picker => picker.Title == UIResources.gbDataSource);
                // The editor handler fills in the new data source's name and database, declines
                // the backup question and then presses OK.
                Ui.WhenShown<DataSourceEditorWindow>(window =>
                {
                    var panel = Ui.Field<BaseDataSourceView>(window, "dataSourceView");
                    ((Entry)typeof(NamedDataSourceView).GetField("txtName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).Text = "Added";
                    Ui.Field<Entry>(panel, "txtDatabase").Text = database;
                    Ui.WhenShown<MessageDialog>(question => question.Respond(ResponseType.No));
                    Ui.Button(window, "OK").Click();
                });
                // Add opens the picker and then the editor. Both handlers above are registered
                // before it.
                Item(UIResources.butAdd).Activate();

                // Adding does not switch: the new item stays unchecked until it is activated.
                // Activating it makes it the current data source and the tree root.
                Assert.False(((CheckMenuItem)Item("Added")).Active);
                Item("Added").Activate();
                Assert.Equal("Added", DataSourceService.DataSource.Name);
                Assert.Equal("Added", TreeRoot);
                Assert.True(((CheckMenuItem)Item("Added")).Active);

                // Activating the kept data source's item switches back. The same instance becomes
                // current, and the Added item is unchecked again.
                Item(this.current.Name).Activate();
                Assert.Same(this.current, DataSourceService.DataSource);
                Assert.Equal(this.current.Name, TreeRoot);
                Assert.False(((CheckMenuItem)Item("Added")).Active);
            });

            // The added data source is written to the configuration file with its database path.
            Assert.Contains("<Database>" + database + "</Database>", File.ReadAllText(this.file));
        }

        [Fact]
        public void ServerAdministratorReachesSettingsAndSecurityGroupsFromTheMainWindow()
        {
            // A fresh GUID in the server address keeps the address unique to this run.
            var server = new RDMSConnectionDataSource { Name = "Team server", Server = "https://server-" + Guid.NewGuid().ToString("N") + ".test/dvls", UserName = "admin", Password = "S3cret!" };
            OptionService.OptionSensitive.AddDataSource(server);
            var opened = new List<Type>();
            var section = string.Empty;
            this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(false);
                // Activating the menu item opens the server data source and signs it in with the
                // given user name and password.
                Item("Team server").Activate();
                Assert.True(server.IsLogged);

                // Each recording handler notes the window type and closes the window, so opened
                // lists windows in the order they came up.
                Ui.WhenShown<SecurityGroupsWindow>(window => { opened.Add(window.GetType()); window.Respond(ResponseType.Close); });
                Item(UIResources.gbSecurityGroups).Activate();

                // The root dashboard's administration buttons: the vault settings open at their page.
                var dashboard = Ui.Field<object>(UIManager.FrmMain, "dashboard");
                // Returns the button of the single visible, sensitive item in the named list whose
                // button carries the given action state.
                Button Action(string list, ActionState state) => (Button)Ui.Field<List<DashboardActionItem>>(Ui.Field<DashboardActionList>(dashboard, list), "items").Single(item => item.ActionButton.ActionState == state && item.Visible && item.Sensitive).Child;
                // This handler reads the settings window's visible stack page, to check that the
                // vault settings button opens on its own section.
                Ui.WhenShown<DataSourceSettingsWindow>(window => { section = Ui.Field<Stack>(window, "stack").VisibleChildName; window.Respond(ResponseType.Cancel); });
                Action("actionList", ActionStateManager.VaultSettingsState).Click();
                Ui.WhenShown<DataSourceSettingsWindow>(window => { opened.Add(window.GetType()); window.Respond(ResponseType.Cancel); });
                Action("adminList", ActionStateManager.DataSourceSettingsState).Click();
            });

            Assert.Equal(new[] { typeof(SecurityGroupsWindow), typeof(DataSourceSettingsWindow) }, opened);
            Assert.Equal("vaultSettings", section);
        }

        [Fact]
        public void EditingTheOpenServerDataSourceSignsInAgainWithWhatWasTyped()
        {
            var server = new RDMSConnectionDataSource { Name = "Edited server", Server = "https://server-" + Guid.NewGuid().ToString("N") + ".test/dvls", UserName = "admin", Password = "S3cret!" };
            OptionService.OptionSensitive.AddDataSource(server);
            this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(false);
                Item("Edited server").Activate();
            });
            // The refresh token from the first sign-in is kept, to check that it is gone from the
            // configuration file after a failed sign-in.
            var token = server.OAuthRefreshToken;
            // A second user with password pw is added to the local store for this server address,
            // so signing in as that user can succeed.
            var bob = new Daldevel.Server.ApiWrapper.LocalServerStore.StoredUser { Name = "bob", Email = "bob@team.test" };
            Daldevel.Server.ApiWrapper.LocalServerStore.SetPassword(bob, "pw");
            new Daldevel.Server.ApiWrapper.LocalServerStore(server.Server).Write(data => data.Users.Add(bob));

            // Edit opens the editor for the open data source, types the second user's name and the
            // given password, and declines the backup question. It records the text of any dialog
            // that follows, and returns null when none came up.
            string Edit(string password) => this.program.Run(() =>
            {
                string told = null;
                Ui.WhenShown<DataSourceEditorWindow>(window =>
                {
                    var panel = Ui.Field<BaseDataSourceView>(window, "dataSourceView");
                    Ui.Field<Entry>(panel, "txtUserName").Text = "bob";
                    Ui.Field<PasswordEntry>(panel, "txtPassword").Password = password;
                    Ui.WhenShown<MessageDialog>(backup =>
                    {
                        // The inner handler is registered before the backup dialog is answered, so
                        // the dialog shown after that answer is caught.
                        Ui.WhenShown<MessageDialog>(dialog => { told = dialog.Text; dialog.Respond(ResponseType.Ok); });
                        backup.Respond(ResponseType.No);
                    });
                    Ui.Button(window, "OK").Click();
                });
                Item(UIResources.butEdit).Activate();
                return told;
            });

            // A wrong password is reported, leaves the data source signed out and drops the stored
            // token from the file.
            Assert.Equal(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, Edit("wrong"));
            Assert.False(server.IsLogged);
            Assert.DoesNotContain(token, File.ReadAllText(this.file));
            // The right password signs in with no message, as the second user.
            Assert.Null(Edit("pw"));
            Assert.Equal("bob", server.LoginInfo.User.Name);
        }

        [Fact]
        public void RefusedSignInsAreToldAndLeaveTheDataSourceChosenButNotSignedIn()
        {
            var address = "https://server-" + Guid.NewGuid().ToString("N") + ".test/dvls";
            var administrator = new RDMSConnectionDataSource { Server = address, UserName = "admin", Password = "S3cret!" };
            // A sign-in and sign-off with the right password at the same address comes first, so
            // the refused attempt below is made against a server that accepts it.
            Assert.Equal(ServerLoginResult.Success, administrator.Login(true));
            administrator.Logoff();
            var hub = "https://hub-" + Guid.NewGuid().ToString("N") + ".test/";
            var owner = new HubConnectionDataSource { HubHost = hub, UserName = "owner@hub.test" };
            // The hub owner becomes the current data source and signs in and out once, before a
            // different user tries the same hub.
            DataSourceService.DataSource = owner;
            owner.Login();
            owner.Logoff();

            var refused = new BaseConnectionDataSource[]
            {
                new RDMSConnectionDataSource { Name = "Wrong password", Server = address, UserName = "admin", Password = "wrong" },
                new HubConnectionDataSource { Name = "Uninvited", HubHost = hub, UserName = "mallory@hub.test" },
            };
            var shown = new List<string>();
            this.program.Run(() =>
            {
                foreach (var dataSource in refused)
                {
                    // A handler is registered before each data source is opened, to record the
                    // message and close its dialog.
                    Ui.WhenShown<MessageDialog>(dialog => { shown.Add(dialog.Text); dialog.Respond(ResponseType.Ok); });
                    ActionManager.OpenDataSource(dataSource);
                    // A refused sign-in still leaves the data source chosen and shown as the tree
                    // root, but not signed in.
                    Assert.Same(dataSource, DataSourceService.DataSource);
                    Assert.False(dataSource.IsLogged);
                    Assert.Equal(dataSource.Name, TreeRoot);
                }
            });

            // Two messages arrive in order: bad credentials for the wrong server password, then
            // the initial-setup notice for the uninvited hub user.
            Assert.Equal(new[] { MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, MsgResources.YouMustDoTheInitialSetupViaTheWeb }, shown);
        }
    }
}
