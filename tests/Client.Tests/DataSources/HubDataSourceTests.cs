/*
 * Each test opens Hub data sources through Open, which registers the data source in the sensitive
 * options, makes it the program's current data source, signs in and loads its engine. Open also
 * records it in the opened list, so Dispose can sign it out, unregister it and give back the data
 * sources captured when the test instance was built. NewHub gives every test its own hub address,
 * so accounts, vaults and entries from one test are never seen by another. Steps that touch the
 * main window go through program.Run, and ChooseVault and ShownInTree drive the File menu and the
 * tree.
 */
namespace Client.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Daldevel.Hub.Clients;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Xunit;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The Hub data source against the local hub and sign-in service of stubs/DaldevelHub and
    /// stubs/LucidSignIn, opened as the program opens a data source: listed in the sensitive
    /// options, made current, signed in, its engine loaded.
    /// </summary>
    [Collection("Gtk")]
    public class HubDataSourceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this field and the next hold the program's
        /// current and private data sources as they were before that test; Dispose puts both back.
        /// </summary>
        private readonly BaseConnectionDataSource current = DataSourceService.DataSource;

        private readonly BaseConnectionDataSource currentPrivate = PrivateConnectionManager.PrivateDataSource;

        private readonly GtkProgram program;

        /// <summary>
        /// Every Hub data source the test opened. Open also uses this list to take earlier ones out
        /// of the sensitive options before adding a new one.
        /// </summary>
        private readonly System.Collections.Generic.List<HubConnectionDataSource> opened = new System.Collections.Generic.List<HubConnectionDataSource>();

        /// <summary>
        /// The program comes from the Gtk collection this class belongs to. Tests hand UI work to
        /// its Run and use the value that Run returns.
        /// </summary>
        public HubDataSourceTests(GtkProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// Signs out and gives the program back the data source it had.
        /// </summary>
        public void Dispose()
        {
            // Each opened data source is signed out and unregistered before the previous data
            // sources are restored, so the program never keeps a Hub source from a finished test.
            foreach (var dataSource in this.opened)
            {
                dataSource.Logoff();
                OptionService.OptionSensitive.RemoveDataSource(dataSource);
            }

            DataSourceService.DataSource = this.current;
            PrivateConnectionManager.PrivateDataSource = this.currentPrivate;
        }

        [Fact]
        public void SignInSaveAPasswordReadItBackDecryptedAndDelete()
        {
            // The host is kept so the second Open below reaches the same hub and account.
            var host = NewHub();
            var dataSource = this.Open(host, "jane@hub.test");
            var entry = new Connection { Name = "Mail", Group = "Servers", ConnectionType = ConnectionType.Computer, Host = "mail01", HostPassword = "S3cret!" };
            Assert.True(dataSource.SaveConnection(entry));

            // Signed out, then in again from this device's key (no browser), on a new data source.
            dataSource.Logoff(false);
            // Passing the first data source's ID gives the new instance the same ID as the one
            // just signed out. The engine loaded in Open then returns the entry the first instance
            // saved.
            var again = this.Open(host, "jane@hub.test", dataSource.ID);
            var read = again.Engine.FindConnection(entry.ID);
            Assert.Equal(("Mail", "Servers", "mail01"), (read.Name, read.Group, read.Host));
            // The password read from the engine is not the plain text, so the hub stored it
            // encrypted.
            Assert.NotEqual("S3cret!", read.HostPassword);

            // Renamed as read, its password still encrypted.
            read.Name = "Mail server";
            // The update returns false here, yet after the reload below the entry has its new
            // name, so the rename did reach the hub.
            Assert.False(again.SaveConnection(read));
            again.Engine.Load();
            read = again.Engine.FindConnection(entry.ID);
            // GetHostPassword gives back the decrypted "S3cret!" from the still encrypted field.
            Assert.Equal(("Mail server", "S3cret!"), (read.Name, ConnectionTypeService.GetHostPassword(read)));

            Assert.True(again.DeleteConnection(read));
            again.Engine.Load();
            Assert.Null(again.Engine.FindConnection(entry.ID));
        }

        [Fact]
        public void PrivateVaultKeepsItsOwnEntries()
        {
            var dataSource = this.Open(NewHub(), "paul@hub.test");
            // The signed-in Hub data source exposes its private vault as a separate data source of
            // its own type.
            var privateVault = Assert.IsType<HubPrivateConnectionDataSource>(dataSource.PrivateVaultDataSource);
            var entry = new Connection { Name = "Bank", ConnectionType = ConnectionType.DataEntry, HostPassword = "1234" };
            Assert.True(privateVault.SaveConnection(entry));

            var read = privateVault.GetConnections().Single(c => c.ID == entry.ID);
            // The entry read from the private vault has an encrypted HostPassword until
            // ResolvePasswords fills in "1234".
            privateVault.ResolvePasswords(read);
            Assert.Equal(("Bank", "1234", privateVault.RepositoryID), (read.Name, read.HostPassword, read.RepositoryID));
            // Entries saved to the private vault are not listed by the shared data source.
            Assert.DoesNotContain(dataSource.GetConnections(), c => c.ID == entry.ID);
        }

        [Fact]
        public void TheVaultsMenuOpensThePrivateVaultAndTheSharedOneAgain()
        {
            this.Open(NewHub(), "vera@hub.test");
            // Choosing the private vault by its resource label makes it the current data source,
            // so the next save goes into it.
            Assert.IsType<HubPrivateConnectionDataSource>(this.ChooseVault(UIResources.gbPrivateVault));
            var entry = new Connection { Name = "Diary", ConnectionType = ConnectionType.DataEntry };
            DataSourceService.DataSource.SaveConnection(entry);
            Assert.Equal("Diary", this.ShownInTree(entry.ID));

            // "Default" is the label of the shared vault in the Vaults dialog. Once it is chosen,
            // the diary entry is not in the tree, so ShownInTree returns null.
            Assert.IsType<HubConnectionDataSource>(this.ChooseVault("Default"));
            Assert.Null(this.ShownInTree(entry.ID));
        }

        [Fact]
        public void AttachmentsAreSavedReadAndDeleted()
        {
            var dataSource = this.Open(NewHub(), "anna@hub.test");
            var entry = new Connection { Name = "Router", ConnectionType = ConnectionType.Computer };
            dataSource.SaveConnection(entry);

            var attachment = new AttachmentItem { ConnectionID = entry.ID, Title = "Manual", Password = "pdf-pw" };
            // Only the file name of the path is kept: "/docs/manual.txt" is read back as
            // "manual.txt", with a size of 3 for the three bytes.
            dataSource.Attachment.SaveAttachment(attachment, "/docs/manual.txt", new byte[] { 1, 2, 3 });

            var read = Assert.Single(dataSource.Attachment.GetAttachments(entry));
            Assert.Equal(("Manual", "manual.txt", 3L), (read.Title, read.Filename, read.Size));
            Assert.Equal(new byte[] { 1, 2, 3 }, dataSource.Attachment.GetDocument(read));
            // The attachment password is returned encrypted and is filled in only by
            // ResolvePasswords with both the entry and the attachment.
            dataSource.ResolvePasswords(entry, read);
            Assert.Equal("pdf-pw", read.Password);

            // A private note is found by its own subtype only.
            var note = new AttachmentItem { ConnectionID = entry.ID, Title = "Note", IsPrivate = true, PrivateSubType = nameof(PrivateAttachmentType.Note) };
            dataSource.Attachment.SaveAttachment(note, "note.txt", new byte[] { 4 });
            Assert.Equal("Note", dataSource.Attachment.GetLastPrivateAttachment(entry, nameof(PrivateAttachmentType.Note)).Title);
            // A lookup by a different private subtype finds nothing, even though a private
            // attachment exists.
            Assert.Null(dataSource.Attachment.GetLastPrivateAttachment(entry, nameof(PrivateAttachmentType.ConnectionDocument)));

            dataSource.Attachment.DeleteAttachment(read);
            Assert.Empty(dataSource.Attachment.GetAttachments(entry));
        }

        [Fact]
        public void EntryIsCheckedOutAndIn()
        {
            var dataSource = this.Open(NewHub(), "carl@hub.test");
            var entry = new Connection { Name = "Server", ConnectionType = ConnectionType.WebBrowser };
            dataSource.SaveConnection(entry);

            Assert.True(dataSource.State.CheckOut(entry, "Patching", null));
            var checkOut = dataSource.State.GetCheckOut(entry.ID.ToString());
            Assert.Equal((ConnectionStateType.CheckOut, "Patching", "carl"), (checkOut.State, checkOut.Comment, checkOut.CreationUsername));

            Assert.True(dataSource.State.CheckIn(entry.ID));
            Assert.Null(dataSource.State.GetCheckOut(entry.ID.ToString()));
            // Checking in writes a log line on the hub, read back by data source ID, the
            // repository ID parsed as a Guid, and the entry ID.
            Assert.Contains(DaldevelHubDataSourceManager.GetConnectionLogs(dataSource.ID, Guid.Parse(dataSource.RepositoryID), entry.ID), l => l.Message == "Server was checked in.");

            // The entry's dashboard lists the same lines in its logs tab.
            var logs = this.program.Run(() =>
            {
                // The list is read from the private dashboard field. The logs box's first child is
                // a scrolled window around a tree view; column 1 holds the user and column 2 the
                // message.
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(entry.ID);
                var secondary = Ui.Field<Client.Views.Dashboard.BaseDashboardView>(UIManager.FrmMain, "dashboard").SecondaryView;
                var box = Ui.Field<Gtk.Box>(secondary, "boxLogs");
                var rows = new System.Collections.Generic.List<string>();
                ((Gtk.TreeView)((Gtk.ScrolledWindow)box.Children[0]).Child).Model.Foreach((model, path, iter) =>
                {
                    rows.Add((string)model.GetValue(iter, 1) + ": " + model.GetValue(iter, 2));
                    // Returning false tells Gtk's Foreach to go on to the next row.
                    return false;
                });
                return (box.Visible, rows);
            });
            Assert.True(logs.Visible);
            Assert.Contains("carl: Server was checked in.", logs.rows);
        }

        [Fact]
        public void OfflineOpensTheCachedEntriesWithTheKeysKeptOnTheDevice()
        {
            var dataSource = this.Open(NewHub(), "olga@hub.test");
            var entry = new Connection { Name = "Switch", ConnectionType = ConnectionType.Computer, HostPassword = "sw1tch" };
            dataSource.SaveConnection(entry);
            // The copy keeps the entry as cached while online, with its password still encrypted.
            var cached = dataSource.GetConnections().Single(c => c.ID == entry.ID).Copy();

            dataSource.Offline.GoOnline();
            // After GoOnline the manager no longer holds a hub key for this data source, yet
            // PrepareConnections still decrypts the cached password to "sw1tch".
            Assert.False(DaldevelHubDataSourceManager.HasHubKey(dataSource.ID));
            var connections = new System.Collections.Generic.List<Connection> { cached };
            dataSource.Offline.PrepareConnections(connections);
            Assert.Equal("sw1tch", Assert.Single(connections).HostPassword);

            // With the encryption context cleared and the session logged off, nothing on the
            // device can decrypt the entry. PrepareConnections then drops it from the list instead
            // of leaving it encrypted.
            dataSource.LucidEncryptionContextJson = null;
            DaldevelHubDataSourceManager.LogOff(dataSource.ID);
            connections = new System.Collections.Generic.List<Connection> { cached };
            dataSource.Offline.PrepareConnections(connections);
            Assert.Empty(connections);
        }

        [Fact]
        public void WrongKeysUnknownVaultsAndUninvitedAccountsAreRefused()
        {
            var host = NewHub();
            var dataSource = this.Open(host, "eve@hub.test");
            var context = JsonManager.LoadObjectFromString<Daldevel.Hub.Lucid.Clients.EncryptionContext>(dataSource.LucidEncryptionContextJson);
            // A hub key encrypted to a newly generated key pair, not to this device's key, cannot
            // be opened by the device key, so decryption reports false.
            var otherKey = new AuthenticationResult
            {
                AuthenticatedUser = new AuthenticatedUser { IsEnabled = true },
                EncryptedHubKey = Convert.ToBase64String(Daldevel.Cryptography.Managed.EncryptAsymmetric(new byte[32], Daldevel.Cryptography.Managed.GenerateKeyPair().PublicKey)),
            };
            Assert.False(DaldevelHubDataSourceManager.DecryptHubKeyViaDeviceKey(dataSource, otherKey, context));

            // A vault ID the hub does not know raises an ApiException that reports not found.
            Assert.True(Assert.Throws<ApiException>(() => DaldevelHubDataSourceManager.GetVault(dataSource.ID, Guid.NewGuid())).IsNotFound());

            string shown = null;
            // The handler is registered before Login shows the dialog. It records the message and
            // answers OK.
            this.program.Run(() => Ui.WhenShown<Gtk.MessageDialog>(dialog =>
            {
                shown = dialog.Text;
                dialog.Respond(Gtk.ResponseType.Ok);
            }));
            var stranger = new HubConnectionDataSource { HubHost = host, UserName = "mallory@hub.test" };
            // An account the hub has not invited cannot sign in. Login throws after showing the
            // message about the initial setup on the web, and the data source stays signed out.
            Assert.Throws<UserCancelConnectionException>(() => stranger.Login());
            Assert.Equal(MsgResources.YouMustDoTheInitialSetupViaTheWeb, shown);
            Assert.False(stranger.IsLogged);
        }

        /// <summary>
        /// Picks the vault in the dialog of File > Vaults; gives the data source then current.
        /// </summary>
        private BaseConnectionDataSource ChooseVault(string name) => this.program.Run(() =>
        {
            // The dialog handler must be in place before the menu item is activated. It steps the
            // combo box from its first item until the item with the given name is active, then
            // confirms.
            Ui.WhenShown<Gtk.Dialog>(dialog =>
            {
                var vaults = dialog.ContentArea.Children.OfType<Gtk.ComboBoxText>().Single();
                for (vaults.Active = 0; vaults.ActiveText != name; vaults.Active++)
                {
                }

                dialog.Respond(Gtk.ResponseType.Ok);
            });
            // Every top-level menu's submenu is searched, and the first item labelled "Vaults" is
            // activated.
            Ui.Field<Gtk.MenuBar>(UIManager.FrmMain, "menuBar").Children.OfType<Gtk.MenuItem>()
                .SelectMany(menu => ((Gtk.Menu)menu.Submenu).Children.OfType<Gtk.MenuItem>()).First(item => item.Label == "Vaults").Activate();
            return DataSourceService.DataSource;
        });

        /// <summary>
        /// Gives the name of the entry the tree shows as current after selecting the ID, or null
        /// when the entry is not in the current data source.
        /// </summary>
        private string ShownInTree(Guid id) => this.program.Run(() =>
        {
            UIManager.FrmMain.RefreshView(true);
            UIManager.FrmMain.SelectConnection(id);
            return UIManager.FrmMain.TreeSource.CurrentConnection?.Name;
        });
        [Fact]
        public void TheEntryDashboardChecksTheEntryOutAndIn()
        {
            var dataSource = this.Open(NewHub(), "omar@hub.test");
            var entry = new Connection { Name = "Switch", ConnectionType = ConnectionType.WebBrowser };
            dataSource.SaveConnection(entry);

            // Clicks the button of the visible dashboard action with the given title, then returns
            // the titles of the actions still visible, so each test step sees the list as it is
            // after the click.
            string[] ClickAndList(string title) => this.program.Run(() =>
            {
                var list = Ui.Field<Client.Views.Controls.Dashboard.DashboardActionList>(Ui.Field<Client.Views.Dashboard.BaseDashboardView>(UIManager.FrmMain, "dashboard"), "actionList");
                var items = list.Children.OfType<Client.Views.Controls.Dashboard.DashboardActionItem>().Where(item => item.Visible);
                Ui.Field<Gtk.Button>(items.Single(item => Ui.Field<Gtk.Label>(item, "lblTitle").Text == title), "button").Click();
                return list.Children.OfType<Client.Views.Controls.Dashboard.DashboardActionItem>().Where(item => item.Visible).Select(item => Ui.Field<Gtk.Label>(item, "lblTitle").Text).ToArray();
            });

            this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(entry.ID);
            });
            // After the check-out the list shows "View password" and "Check in" but no "Check
            // out"; the check-out is recorded under "omar".
            var shown = ClickAndList("Check out");
            Assert.Equal("omar", dataSource.State.GetCheckOut(entry.ID.ToString()).CreationUsername);
            // Checked out by the signed-in user, the entry is still the user's to use.
            Assert.Contains("View password", shown);
            Assert.Contains("Check in", shown);
            Assert.DoesNotContain("Check out", shown);

            shown = ClickAndList("Check in");
            Assert.Null(dataSource.State.GetCheckOut(entry.ID.ToString()));
            Assert.Contains("Check out", shown);
        }

        [Fact]
        public void DashboardsCopyTheSensitiveValuesDecrypted()
        {
            var dataSource = this.Open(NewHub(), "lina@hub.test");
            var card = new Connection { Name = "Card", ConnectionType = ConnectionType.DataEntry };
            card.DataEntry.ConnectionTypeInfos = new[] { new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.CreditCard } };
            card.DataEntry.CreditCardNumber = "4242";
            var key = new Connection { Name = "Key", ConnectionType = ConnectionType.Credential };
            key.Credentials.CredentialType = CredentialResolverConnectionType.ApiKey;
            key.Credentials.APIKey = "k-77";
            dataSource.SaveConnection(card);
            dataSource.SaveConnection(key);
            dataSource.Engine.Load();
            // After the reload the API key in the engine is encrypted, so the values copied below
            // must have been decrypted by the dashboard.
            Assert.NotEqual("k-77", dataSource.Engine.FindConnection(key.ID).Credentials.APIKey);

            // DashboardActionTests.Show opens the entry's dashboard, and Copy runs the copy action
            // of that title and returns the copied text.
            string Copy(Guid id, string title) => this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(true);
                DashboardActionTests.Show(id);
                return DashboardActionTests.Copy(title);
            });
            Assert.Equal(("4242", "k-77"), (Copy(card.ID, "Copy card number"), Copy(key.ID, "Copy API key")));
        }

        [Fact]
        public void APortForwardOpensWithItsKeyEntryDecrypted()
        {
            var dataSource = this.Open(NewHub(), "ivan@hub.test");
            var key = new Connection { Name = "hub key", ConnectionType = ConnectionType.PrivateKey };
            key.Credentials.CredentialType = CredentialResolverConnectionType.PrivateKey;
            key.Credentials.PrivateKeyType = PrivateKeySource.Data;
            // The key data is 19 characters long, and each opening below must log "of 19
            // characters", which shows that the key was decrypted before it was handed over.
            key.Credentials.PrivateKeyData = "-----HUB-KEY-19----";
            var tunnel = new Connection { Name = "hub tunnel", ConnectionType = ConnectionType.PortForward, PrivateKeyConnectionID = key.ID.ToString() };
            tunnel.Terminal.PrivateKeyType = PrivateKeySource.Connection;
            // This tunnel finds its key by the search string "vault key", which matches only the
            // copy saved to the private vault.
            var searching = new Connection { Name = "vault tunnel", ConnectionType = ConnectionType.PortForward, PrivateKeySearchString = "vault key" };
            searching.Terminal.PrivateKeyType = PrivateKeySource.Search;
            var vaultKey = key.Copy();
            (vaultKey.ID, vaultKey.Name) = (Guid.NewGuid(), "vault key");
            // The vault key is saved and the private engine loaded before the tunnels are saved,
            // so the search can find it.
            dataSource.PrivateVaultDataSource.SaveConnection(vaultKey);
            dataSource.PrivateVaultDataSource.Engine.Load();
            new[] { key, tunnel, searching }.ToList().ForEach(c => dataSource.SaveConnection(c));
            var options = (Daldevel.RemoteDesktopManager.Business.Options.Option)OptionService.Options;
            var level = options.DebugLevel;
            // SessionHostConnector logs each opening through LogDebug. The level is set to Info
            // for these openings and restored in finally, so later tests get back the level they
            // had.
            options.DebugLevel = DebugLevel.Info;
            try
            {
                // The three entries get their key in three ways: the tunnel by the key entry's ID,
                // the second tunnel by search, and the key entry from its own data.
                foreach (var entry in new[] { tunnel, searching, key })
                {
                    this.program.Run(() =>
                    {
                        UIManager.FrmMain.RefreshView(true);
                        UIManager.FrmMain.SelectConnection(entry.ID);
                        MenuTests.FindItem("Open").Activate();
                    });
                    // The whole log file is read after each opening, and the pattern picks out the
                    // line for that entry's name.
                    Assert.Matches($"Opening {entry.Name} .* with private key Data of 19 characters", File.ReadAllText(FileService.LogFileName));
                }
            }
            finally
            {
                options.DebugLevel = level;
            }
        }

        /// <summary>
        /// A new Guid in "N" form, 32 hex digits, gives every call a hub address no other test
        /// uses.
        /// </summary>
        private static string NewHub() => "https://hub-" + Guid.NewGuid().ToString("N") + ".test/";

        /// <summary>
        /// Opens a Hub data source as the program does (see DataSourceService.Open), without
        /// closing the data source the program has.
        /// </summary>
        private HubConnectionDataSource Open(string host, string userName, Guid? id = null)
        {
            var dataSource = new HubConnectionDataSource { Name = "Hub", HubHost = host, UserName = userName };
            // Without an ID, the one the new data source generated for itself is kept.
            dataSource.ID = id ?? dataSource.ID;
            // Earlier opened data sources leave the sensitive options, so only the newest is
            // listed when it signs in.
            this.opened.ForEach(OptionService.OptionSensitive.RemoveDataSource);
            OptionService.OptionSensitive.AddDataSource(dataSource);
            this.opened.Add(dataSource);
            // The data source is made current before Login, as when the program opens one.
            DataSourceService.DataSource = dataSource;
            dataSource.Login();
            Assert.True(dataSource.IsLogged);
            dataSource.Engine.Load();
            return dataSource;
        }
    }
}
