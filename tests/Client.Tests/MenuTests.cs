/*
 * Runs main-window menu commands against entries saved for each test. The constructor saves a data
 * entry, an embedded document, a folder and a web entry, then refreshes the window. Dispose
 * deletes them, and since xUnit makes a new instance per test, each test starts with fresh copies.
 * Tests select an entry, queue dialog handlers with Ui.WhenShown, activate a menu item found by
 * FindItem, and read the results after program.Run returns. Tests that change shared settings or
 * save extra entries restore or delete them in finally blocks.
 */
namespace Client.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Client.Views.Controls;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using Xunit;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    [Collection("Gtk")]
    public class MenuTests : IDisposable
    {
        private readonly GtkProgram program;
        /// <summary>
        /// Tests index into this array, so the order is data entry, document, folder, web.
        /// </summary>
        private readonly Connection[] made;

        public MenuTests(GtkProgram program)
        {
            this.program = program;
            var dataEntry = new Connection { Name = "Bank card", ConnectionType = ConnectionType.DataEntry };
            var document = new Connection { Name = "Contract", ConnectionType = ConnectionType.Document };
            document.Document.DocumentDataMode = DocumentDataMode.Embedded;
            var folder = new Connection { Name = "Papers", Group = "Papers", ConnectionType = ConnectionType.Group };
            var web = new Connection { Name = "web01", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example" };
            this.made = new[] { dataEntry, document, folder, web };
            foreach (var connection in this.made)
            {
                DataSourceService.DataSource.SaveConnection(connection);
            }

            // Refreshes so that SelectConnection can find the new entries in the tree.
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }

        public void Dispose()
        {
            foreach (var connection in this.made)
            {
                DataSourceService.DataSource.DeleteConnection(connection);
            }

            // Refreshes after deleting, so the shared window drops the removed entries.
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }

        /// <summary>
        /// Searches only the direct items of each top-level menu. First throws if no item has the
        /// label, and each top-level item must have a Menu submenu.
        /// </summary>
        internal static MenuItem FindItem(string label)
            => Ui.Field<MenuBar>(UIManager.FrmMain, "menuBar").Children.OfType<MenuItem>()
                .SelectMany(menu => ((Menu)menu.Submenu).Children.OfType<MenuItem>())
                .First(item => item.Label == label);

        [Fact]
        public void ViewLogOpensTheApplicationLogAndExitEndsTheLoop()
        {
            // Logs a known line first, so the log window's text must contain it.
            LogManager.LogError("menu test line");
            var shown = this.program.Run(() =>
            {
                string text = null;
                Ui.WhenShown<ViewLogWindow>(window =>
                {
                    text = Ui.Field<TextView>(window, "txtvLog").Buffer.Text;
                    window.Respond(ResponseType.Close);
                    window.Hide();
                });
                FindItem("View log").Activate();
                return text;
            });
            Assert.Contains("menu test line", shown);

            // Exit quits the GTK loop it runs in: here a loop of the test's own, inside the program's.
            var quit = this.program.Run(() =>
            {
                var ended = false;
                // Runs inside the nested Application.Run started below, so Exit quits that inner
                // loop.
                GLib.Idle.Add(() =>
                {
                    FindItem("Exit").Activate();
                    return false;
                });
                // If Exit fails, the 5-second timer quits the loop anyway. A return within 4
                // seconds therefore means Exit did it, and the unused timer is then removed.
                var stop = GLib.Timeout.Add(5000, () => { Application.Quit(); return false; });
                var started = DateTime.Now;
                Application.Run();
                ended = DateTime.Now - started < TimeSpan.FromSeconds(4);
                GLib.Source.Remove(stop);
                return ended;
            });
            Assert.True(quit);
        }

        [Fact]
        public void EntryStatesFollowTheSelection()
        {
            var (dataEntry, document, folder, web) = (this.made[0], this.made[1], this.made[2], this.made[3]);
            (bool Visible, bool Enabled) Check(Connection selected, ActionState state)
                => this.program.Run(() =>
                {
                    UIManager.FrmMain.SelectConnection(selected.ID);
                    // Maps the state to its menu label by position in two parallel arrays; for
                    // example, ViewPasswordState is at index 1, which gives "View password".
                    var item = FindItem(new[] { "View", "View password", "Update document", "Save document as" }[Array.IndexOf(new[] { ActionStateManager.ViewState, ActionStateManager.ViewPasswordState, ActionStateManager.UpdateDocumentState, ActionStateManager.SaveDocumentAsState }, state)]);
                    // Reports whether the item is shown and whether it is enabled.
                    return (item.Visible, item.Sensitive);
                });

            Assert.Equal((true, true), Check(dataEntry, ActionStateManager.ViewState));
            Assert.False(Check(folder, ActionStateManager.ViewState).Visible);
            Assert.False(Check(web, ActionStateManager.ViewState).Visible);

            Assert.Equal((true, true), Check(web, ActionStateManager.ViewPasswordState));
            Assert.False(Check(document, ActionStateManager.ViewPasswordState).Visible);
            Assert.False(Check(folder, ActionStateManager.ViewPasswordState).Visible);

            Assert.Equal((true, true), Check(document, ActionStateManager.UpdateDocumentState));
            Assert.False(Check(web, ActionStateManager.UpdateDocumentState).Visible);
            Assert.Equal((true, true), Check(document, ActionStateManager.SaveDocumentAsState));

            // A document at a web address has no content in the data source to update or save.
            document.Document.DocumentDataMode = DocumentDataMode.Binary;
            // Saves and refreshes, so the menu states see the new data mode; both items then stay
            // visible but disabled.
            DataSourceService.DataSource.SaveConnection(document);
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
            Assert.Equal((true, false), Check(document, ActionStateManager.UpdateDocumentState));
            Assert.Equal((true, false), Check(document, ActionStateManager.SaveDocumentAsState));
        }

        [Fact]
        public void ViewShowsTheFieldsOfADataEntryInTheProgram()
        {
            var shown = this.program.Run(() =>
            {
                UIManager.FrmMain.SelectConnection(this.made[0].ID);
                Widget content = null;
                // Waits for the dialog titled with the data entry's name and keeps its first
                // content widget.
                Ui.WhenShown<Dialog>(dialog => { content = dialog.ContentArea.Children[0]; dialog.Respond(ResponseType.Close); }, dialog => dialog.Title == "Bank card");
                FindItem("View").Activate();
                return content;
            });
            Assert.IsType<Client.Views.Dashboard.DashboardSecondaryView>(shown);
        }

        [Fact]
        public void CredentialEntriesGiveTheCredentialsOfTheirRecord()
        {
            // Adds a record to the BitwardenServer; the credential entry points at the returned
            // item's Id with the same e-mail and master password.
            var item = new Bitwarden.Server.BitwardenServer(null).AddItem("erin@example.com", "master", "Mail", "erin", "bw-secret");
            var bitwarden = new Connection { Name = "Mail", ConnectionType = ConnectionType.Credential };
            bitwarden.Credentials.CredentialType = CredentialResolverConnectionType.Bitwarden;
            (bitwarden.Credentials.BitwardenEmail, bitwarden.Credentials.BitwardenPassword, bitwarden.Credentials.BitwardenAccountId) = ("erin@example.com", "master", item.Id);
            var database = new Connection { Name = "Database", ConnectionType = ConnectionType.Credential };
            database.Credentials.CredentialType = CredentialResolverConnectionType.ConnectionString;
            // The credentials shown for this entry come from the User ID and Password in the
            // connection string.
            database.Credentials.ConnectionString = "Server=db;User ID=dbadmin;Password=S3cret";
            DataSourceService.DataSource.SaveConnection(bitwarden);
            DataSourceService.DataSource.SaveConnection(database);
            try
            {
                var (copied, texts) = this.program.Run(() =>
                {
                    UIManager.FrmMain.RefreshView(true);
                    UIManager.FrmMain.SelectConnection(bitwarden.ID);
                    FindItem("Copy password").Activate();
                    var text = ClipboardManager.GetText();

                    // View password, and Open as the credential entry action says by default.
                    UIManager.FrmMain.SelectConnection(database.ID);
                    var shownTexts = new System.Collections.Generic.List<string>();
                    foreach (var label in new[] { "View password", "Open" })
                    {
                        // A handler is queued before each activation, and each records the
                        // message's secondary text.
                        Ui.WhenShown<MessageDialog>(dialog => { shownTexts.Add(dialog.SecondaryText); dialog.Respond(ResponseType.Close); });
                        FindItem(label).Activate();
                    }

                    return (text, shownTexts);
                });
                Assert.Equal("bw-secret", copied);
                Assert.Equal(2, texts.Count);
                // Both commands show the same text, built from the connection string.
                Assert.All(texts, text => Assert.Equal("User name dbadmin\nPassword S3cret", text));
            }
            finally
            {
                DataSourceService.DataSource.DeleteConnection(bitwarden);
                DataSourceService.DataSource.DeleteConnection(database);
            }
        }

        [Fact]
        public void DocumentsKeptByTheDataSourceAreSavedAsAndUpdated()
        {
            var folder = Directory.CreateTempSubdirectory("documents").FullName;
            // plan.docx and notes.txt are written into the temporary folder before the entries
            // that use them.
            var plan = Path.Combine(folder, "plan.docx");
            File.WriteAllText(plan, "plan v1");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "notes v2");
            var linked = new Connection { Name = "Plan", ConnectionType = ConnectionType.Document };
            linked.Document.DocumentType = DocumentConnectionType.Word;
            var embedded = new Connection { Name = "Notes", ConnectionType = ConnectionType.Document };
            embedded.Document.DocumentType = DocumentConnectionType.TextRtf;
            embedded.Document.DocumentDataMode = DocumentDataMode.Embedded;
            // The embedded document starts out holding "notes v1" in its own data.
            embedded.Document.Data = System.Text.Encoding.UTF8.GetBytes("notes v1");
            // Selects the document, answers the file chooser with the given name in the temporary
            // folder, and returns that file's text after the command, or null if the file does not
            // exist.
            string Choose(Connection document, string label, string name) => this.program.Run(() =>
            {
                UIManager.FrmMain.SelectConnection(document.ID);
                Ui.WhenShown<FileChooserDialog>(chooser =>
                {
                    // The chooser moves to the folder of the file first, then takes the name.
                    chooser.SetFilename(Path.Combine(folder, name));
                    // Waits 300 ms after SetFilename before setting the name. A save chooser also
                    // gets the name typed in, while an open chooser accepts the selected file as
                    // it is.
                    GLib.Timeout.Add(300, () =>
                    {
                        if (chooser.Action == FileChooserAction.Save)
                        {
                            chooser.CurrentName = name;
                        }

                        chooser.Respond(ResponseType.Accept);
                        return false;
                    });
                });
                FindItem(label).Activate();
                return File.Exists(Path.Combine(folder, name)) ? File.ReadAllText(Path.Combine(folder, name)) : null;
            });

            try
            {
                // A linked file made on the document page is kept by the data source beside the entry.
                this.program.Run(() =>
                {
                    var page = new Client.Views.Connections.DocumentSettings.DefaultDocumentSettingsView(linked);
                    Ui.Field<Entry>(page, "txtURI").Text = plan;
                    // The document page saves the linked file's path into the entry before the
                    // entry is stored.
                    Assert.True(page.Save());
                    page.Destroy();
                    DataSourceService.DataSource.SaveConnection(linked);
                    DataSourceService.DataSource.SaveConnection(embedded);
                    UIManager.FrmMain.RefreshView(true);
                });
                Assert.Equal("plan v1", Choose(linked, "Save document as", "plan-copy.docx"));

                Assert.Equal("notes v1", Choose(embedded, "Save document as", "notes-copy.rtf"));
                // Update reads notes.txt into the embedded document, so the next save-as writes
                // "notes v2".
                Choose(embedded, "Update document", "notes.txt");
                Assert.Equal("notes v2", Choose(embedded, "Save document as", "notes-new.rtf"));

                // Deleting the entry deletes the document kept beside it.
                DataSourceService.DataSource.DeleteConnection(linked);
                // Once the entry is deleted, no document data is found for it.
                Assert.Null(AttachmentManager.GetDocumentData(linked));
            }
            finally
            {
                // Runs even when an assertion fails; linked is deleted here a second time after
                // the deletion above.
                DataSourceService.DataSource.DeleteConnection(linked);
                DataSourceService.DataSource.DeleteConnection(embedded);
                this.program.Run(() => UIManager.FrmMain.RefreshView(true));
            }
        }

        [Fact]
        public void AccountSettingsAreHiddenAndRefusedInTheFreeEdition()
        {
            // The checks below hold only in the free edition.
            Assert.True(RegistrationService.IsFreeEdition);
            var states = new[] { ActionStateManager.DashlaneMyAccountSettingsState, ActionStateManager.TeamPassMyAccountSettingsState, ActionStateManager.DaldevelPasswordHubState, ActionStateManager.KasperskyMyAccountSettingsState };
            var source = UIManager.FrmMain.TreeSource;
            var shown = this.program.Run(() =>
            {
                // Builds the control states from the main tree source; every listed state must
                // report its item as not visible.
                var controlStates = new ConnectionControlStates(source);
                Assert.All(states, state => Assert.False(state.Visible(source, controlStates)));
                var opened = false;
                // Any modal dialog opened by a command would set opened. Each command is run
                // directly, and none may open a window.
                Ui.WhenShown<BaseModalDialog>(window => { opened = true; window.Respond(ResponseType.Cancel); window.Hide(); });
                foreach (var state in states)
                {
                    state.Command(source);
                }

                return opened;
            });
            Assert.False(shown);
        }

        [Fact]
        public void AccountSettingsWindowsSaveTheirCredentialsToTheUserSettings()
        {
            var settings = DataSourceManager.UserSettings;
            // Serializes the user settings first. Finally deserializes them and copies every
            // writable property back, then saves.
            var saved = SerializationManager.SaveObjectToString(settings);
            try
            {
                this.program.Run(() =>
                {
                    // A password manager's window keeps its fields in the shared base class.
                    const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                    void Save(BaseModalDialog window, params string[] values)
                    {
                        // Looks up each named entry on the window's type, then on its base type,
                        // and drops the names it cannot find. The values then fill the found
                        // entries in list order; for example, three values go to the user name or
                        // e-mail entry, then the password entry, then the device ID entry.
                        var fields = new[] { "txtUsername", "txtEmail", "txtPassword", "txtDeviceID" }.Select(name => (window.GetType().GetField(name, Flags) ?? window.GetType().BaseType.GetField(name, Flags))?.GetValue(window)).OfType<Entry>().ToArray();
                        for (var i = 0; i < values.Length; i++)
                        {
                            fields[i].Text = values[i];
                        }

                        // Clicks OK, then destroys the window.
                        Ui.Button(window, "OK").Click();
                        window.Destroy();
                    }

                    Save(new global::Client.Windows.MyAccountSettings.DashlaneMyAccountSettingsWindow(), "ann@example.com", "s3cret", "device-1");
                    Save(new global::Client.Windows.MyAccountSettings.DPSMyAccountSettingsWindow(), "ann");
                    Save(new global::Client.Windows.MyAccountSettings.BitWardenMyAccountSettingsWindow(), "ann@example.com", "bw-pass");
                    Save(new TeamPassMyAccountSettingsWindow(), "team", "tp-pass");
                    Save(new HubMyAccountSettingsWindow(), "hub-user", "hub-pass");

                    // A user name without its password is refused and nothing is kept.
                    var refused = false;
                    // Records the refusal message shown for a user name without a password.
                    Ui.WhenShown<MessageDialog>(dialog =>
                    {
                        refused = true;
                        dialog.Respond(ResponseType.Ok);
                    });
                    // The empty password triggers the refusal, and no user name is stored for this
                    // window.
                    Save(new PasswordStateMyAccountSettingsWindow(), "only-user", string.Empty);
                    Assert.True(refused);
                });

                // Reads the settings again to check what each window stored.
                var reread = DataSourceManager.UserSettings;
                Assert.Equal(("ann@example.com", "s3cret", "device-1"), (reread.DashlaneUsername, reread.DashlanePassword, reread.DashlaneUki));
                Assert.Equal("ann", reread.DPSUsername);
                Assert.Equal(("ann@example.com", "bw-pass"), (reread.BitwardenUsername, reread.BitwardenPassword));
                Assert.Equal(("team", "tp-pass"), (reread.TeamPassUsername, reread.TeamPassPassword));
                Assert.Equal(("hub-user", "hub-pass"), (reread.HubUsername, reread.HubPassword));
                Assert.Null(reread.PasswordStateUsername);
            }
            finally
            {
                var original = SerializationManager.LoadObjectFromString<DataSourceUserSettings>(saved);
                foreach (var property in typeof(DataSourceUserSettings).GetProperties().Where(p => p.CanWrite))
                {
                    property.SetValue(settings, property.GetValue(original));
                }

                DataSourceManager.SaveUserSettings();
            }
        }
    }
}
