/*
 * Drives the entry editor's settings pages for web browser, drive, credential and document entries
 * through the shared GTK fixture. Each test fills a Connection, builds a view on it inside
 * program.Run, and reads and sets the view's private widgets through Ui.Field. Before the click
 * that opens a blocking dialog, it arms Ui.WhenShown to answer that dialog. It then calls Save and
 * Destroy, and checks the Connection after Run returns. Values lists a combo's stored values in
 * order. SignalRecorder collects option-change signals only while it is registered with
 * OptionChangeManager, and a finally block unregisters it.
 */
namespace Client.Tests.TypePages
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Bitwarden.Server;
    using Client.Helpers;
    using Client.Interfaces;
    using Client.Views.Connections.ConnectionSettings.FileBrowser;
    using Client.Views.Connections.ConnectionSettings.WebBrowserConnectionSettings;
    using Client.Views.Connections.CredentialSettings;
    using Client.Views.Connections.DocumentSettings;
    using Client.Views.Controls;
    using Client.Views.TextEditor.Markdown;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.Utils;
    using Xunit;
    using Button = global::Gtk.Button;
    using CheckButton = global::Gtk.CheckButton;
    using ComboBox = global::Gtk.ComboBox;
    using Entry = global::Gtk.Entry;
    using FlowBox = global::Gtk.FlowBox;
    using Grid = global::Gtk.Grid;
    using Label = global::Gtk.Label;
    using SpinButton = global::Gtk.SpinButton;
    using TextView = global::Gtk.TextView;

    /// <summary>
    /// The entry editor's type pages, each built on an entry, changed as a user would and saved.
    /// </summary>
    [Collection("Gtk")]
    public class TypePageTests
    {
        /// <summary>
        /// Shared GTK fixture; Run takes the delegate holding every widget call, and as the
        /// CyberArk test shows, returns whatever that delegate returns.
        /// </summary>
        private readonly GtkProgram program;

        /// <summary>
        /// xUnit hands in the fixture of the "Gtk" collection, so every test here shares one
        /// program and they run one after another rather than in parallel.
        /// </summary>
        public TypePageTests(GtkProgram program) => this.program = program;

        /// <summary>
        /// Widgets are found by private field name through reflection, so renaming a field in a
        /// view makes Ui.Field fail with a null reference at run time rather than at compile time.
        /// </summary>
        [Fact]
        public void WebBrowserPageShowsAndSavesTheEntry()
        {
            var entry = new Connection { ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://intranet.example/login" };
            entry.Web.UserName = "alice";
            entry.Web.Password = "s3cret!";
            entry.Web.AutomaticRefresh = true;
            entry.Web.AutomaticRefreshTime = 30;
            // AuthenticationDialog is the mode under which the control-ID subview starts visible;
            // the later switch to BasicAuthentication must hide it.
            entry.Web.AuthenticationMode = WebBrowserAuthenticationMode.AuthenticationDialog;
            entry.Web.UserNameControlID = "login";
            this.program.Run(() =>
            {
                // The view loads the entry's values into its widgets in the constructor, so the
                // asserts that follow read them before anything is changed.
                var page = new WebBrowserConnectionSettingsView(entry);
                Assert.Equal("alice", Ui.Field<Entry>(page, "txtUsername").Text);
                Assert.Equal("s3cret!", Ui.Field<PasswordEntry>(page, "txtPassword").Password);
                Assert.Equal(30, Ui.Field<SpinButton>(page, "sbAutoRefreshTime").ValueAsInt);
                var controlIds = Ui.Field<WebBrowserAuthenticationControlIDView>(page, "authControl");
                Assert.True(controlIds.Visible);
                Assert.Equal("login", Ui.Field<Entry>(controlIds, "txtUserNameControlID").Text);

                // Editing the URL field is forwarded to the control-ID subview at once, without a
                // Save, as the next assert shows.
                Ui.Field<Entry>(page, "txtUrl").Text = "https://portal.example/$HOST$";
                Assert.Equal("https://portal.example/$HOST$", controlIds.Url);
                Ui.Field<Entry>(controlIds, "txtPasswordControlID").Text = "pwd";
                Ui.Field<CheckButton>(page, "chkEnableDWL").Active = true;
                // SetValue picks the combo row whose stored value satisfies the predicate.
                Ui.Field<ComboBox>(page, "cbCompareType").SetValue<BrowserExtensionLinkerCompareType>(type => type == BrowserExtensionLinkerCompareType.RegularExpression);
                Ui.Field<Entry>(page, "txtRegex").Text = "^https://portal";
                Ui.Field<CheckButton>(page, "chkAutoRefresh").Active = false;
                Ui.Field<CheckButton>(page, "chkRefreshAfterDelay").Active = true;
                Ui.Field<SpinButton>(page, "sbRefreshOnceDelay").Value = 5;
                Ui.Field<ComboBox>(page, "cbAuthMode").SetValue<WebBrowserAuthenticationMode>(mode => mode == WebBrowserAuthenticationMode.BasicAuthentication);
                Assert.False(controlIds.Visible);
                var authSettings = Ui.Field<WebBrowserAuthenticationSettingsView>(page, "authSettings");
                Ui.Field<CheckButton>(authSettings, "chkUrlEncodeBasicAuthentication").Active = true;
                Ui.Field<CheckButton>(authSettings, "chkSkipCredentialConfirmationWhenUsingBasicAuth").Active = true;
                // Save returns true when the page accepts its input and has written it into the
                // entry it was built on.
                Assert.True(page.Save());
                page.Destroy();
            });

            // The asserts read a Copy of the entry, so they pass only for values Save wrote into
            // fields that Copy carries over.
            var saved = entry.Copy();
            Assert.Equal("https://portal.example/$HOST$", saved.WebBrowserUrl);
            Assert.Equal(("alice", "s3cret!"), (saved.Web.UserName, saved.Web.Password));
            Assert.Equal(WebBrowserAuthenticationMode.BasicAuthentication, saved.Web.AuthenticationMode);
            Assert.Equal((true, true), (saved.Web.UrlEncodeBasicAuthentication, saved.Web.SkipCredentialConfirmationWhenUsingBasicAuth));
            Assert.Equal(("login", "pwd"), (saved.Web.UserNameControlID, saved.Web.PasswordControlID));
            Assert.Equal((BrowserExtensionLinkerCompareType.RegularExpression, "^https://portal"), (saved.Web.BrowserExtensionLinkerCompareType, saved.Web.RegularExpression));
            // Expected (false, 0, 5): refresh off with its time cleared, and the one-off delay
            // taken from the spin button set to 5.
            Assert.Equal((false, 0, 5), (saved.Web.AutomaticRefresh, saved.Web.AutomaticRefreshTime, saved.Web.DelayedRefreshTime));
        }

        /// <summary>
        /// Unlike the other fields, the equivalent URLs are written into the entry by the dialog's
        /// OK, with no page Save, and a cancelled dialog leaves them as they were.
        /// </summary>
        [Fact]
        public void EquivalentUrlsReachTheEntryOnlyWhenAccepted()
        {
            var entry = new Connection { ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://mail.example" };
            this.program.Run(() =>
            {
                var page = new WebBrowserConnectionSettingsView(entry);
                // WhenShown has to be armed before the click, because it records the windows
                // already shown and only reacts to newer ones; it then answers the dialog from a
                // GTK timeout while the dialog blocks in Run.
                Ui.WhenShown<EquivalentUrlsWindow>(window =>
                {
                    // Add puts exactly one item in the flow box, so the next line can take it with
                    // Single and type into its Entry child.
                    Ui.Field<Button>(window, "butAdd").Click();
                    ((Entry)Ui.Field<FlowBox>(window, "fbUrls").Children.Cast<EquivalentUrlSettingsItem>().Single().Child).Text = "https://webmail.example";
                    Ui.Field<Button>(window, "butOk").Click();
                });
                // Ui.Button searches the page's widget tree for a button whose label equals the
                // resource string, so the label text must match exactly.
                Ui.Button(page, UIResources.butEquivalentURLs).Click();
                // The first answer clicked OK, so the entry now holds the one typed URL.
                Assert.Equal(new[] { "https://webmail.example" }, entry.Web.EquivalentUrlItems.Select(item => item.Url));

                Ui.WhenShown<EquivalentUrlsWindow>(window =>
                {
                    Ui.Field<Button>(window, "butAdd").Click();
                    // Cancel after Add must discard the new blank row; the entry still holds one
                    // item, checked below.
                    window.Respond(global::Gtk.ResponseType.Cancel);
                });
                Ui.Button(page, UIResources.butEquivalentURLs).Click();
                Assert.Single(entry.Web.EquivalentUrlItems);
                page.Destroy();
            });
        }

        [Fact]
        public void GoogleDrivePageValidatesTheAccountAndSavesItsToken()
        {
            var entry = new Connection { ConnectionType = ConnectionType.GoogleDrive };
            entry.GoogleDrive.UserName = "bob@example.com";
            entry.GoogleDrive.LocalPath = "/home/bob/Drive";
            this.program.Run(() =>
            {
                // Only the validate button is expected before validation; validating locks the
                // username field and shows the clear button instead.
                var page = new GoogleDriveConnectionSettingsView(entry);
                Assert.Equal("/home/bob/Drive", Ui.Field<Entry>(page, "txtLocalPath").Text);
                Assert.True(Ui.Field<Button>(page, "butValidateGoogleDrive").Visible);

                Ui.Field<Button>(page, "butValidateGoogleDrive").Click();
                Assert.False(Ui.Field<Entry>(page, "txtGoogleUsername").Sensitive);
                Assert.True(Ui.Field<Button>(page, "butClearValidation").Visible);
                Ui.Field<CheckButton>(page, "chkShowLocalFiles").Active = true;
                Assert.True(page.Save());
                page.Destroy();
            });

            Assert.False(string.IsNullOrEmpty(entry.GoogleDrive.RefreshToken));
            // After Save the entry keeps its user name, stores the local-files choice and has
            // FirstSave false.
            Assert.Equal(("bob@example.com", true, false), (entry.GoogleDrive.UserName, entry.GoogleDrive.ShowLocalFiles, entry.GoogleDrive.FirstSave));
        }

        [Fact]
        public void CredentialPagesShowAndSaveTheirSettings()
        {
            var server = new BitwardenServer(null);
            var item = server.AddItem("carol@example.com", "master pass", "Router", "admin", "r0uter");
            var bitwarden = new Connection { ConnectionType = ConnectionType.Credential };
            bitwarden.Credentials.CredentialType = CredentialResolverConnectionType.Bitwarden;
            bitwarden.Credentials.BitwardenEmail = "carol@example.com";
            bitwarden.Credentials.BitwardenPassword = "master pass";

            var database = new Connection { ConnectionType = ConnectionType.Credential };
            database.Credentials.CredentialType = CredentialResolverConnectionType.ConnectionString;
            database.Credentials.DataSourceType = ConnectionStringDataSourceType.PostgreSQL;
            database.Credentials.ConnectionString = "Host=db;Username=app;Password=x";

            var onePassword = new Connection { ConnectionType = ConnectionType.Credential };
            onePassword.Credentials.CredentialType = CredentialResolverConnectionType.OnePassword;
            onePassword.Credentials.OnePasswordMode = OnePasswordModeType.Web;
            onePassword.Credentials.OnePasswordUsername = "dave@example.com";
            onePassword.Credentials.PromptForCredential = true;

            this.program.Run(() =>
            {
                var bitwardenPage = new BitWardenCredentialSettingsView(bitwarden);
                Assert.Equal("master pass", Ui.Field<PasswordEntry>(bitwardenPage, "txtMasterPassword").Password);
                // Every Gtk.Dialog shown after this point is answered with Ok, so the browse
                // dialog accepts its choice and the item's name "Router" lands in txtCredentials.
                Ui.WhenShown<global::Gtk.Dialog>(dialog => dialog.Respond(global::Gtk.ResponseType.Ok));
                Ui.Field<Button>(bitwardenPage, "butBrowseCredentials").Click();
                Assert.Equal("Router", Ui.Field<Entry>(bitwardenPage, "txtCredentials").Text);
                Assert.True(bitwardenPage.Save());
                bitwardenPage.Destroy();

                var databasePage = new ConnectionStringCredentialSettingsView(database);
                var providers = Ui.Field<ComboBox>(databasePage, "cbDataProvider");
                // With PostgreSQL as the data source, the provider combo offers only Default and
                // SystemDataSQLite, in that order.
                Assert.Equal(new[] { ConnectionStringDataProviderType.Default, ConnectionStringDataProviderType.SystemDataSQLite }, Values<ConnectionStringDataProviderType>(providers));
                Ui.Field<ComboBox>(databasePage, "cbDataSource").SetValue<ConnectionStringDataSourceType>(type => type == ConnectionStringDataSourceType.MySQL);
                // MySqlData can be chosen only because changing the data source to MySQL on the
                // previous line refilled the provider combo.
                providers.SetValue<ConnectionStringDataProviderType>(type => type == ConnectionStringDataProviderType.MySqlData);
                Assert.True(databasePage.Save());
                databasePage.Destroy();

                var onePasswordPage = new OnePasswordCredentialSettingsView(onePassword);
                Assert.Equal("dave@example.com", Ui.Field<Entry>(onePasswordPage, "txtWebUsername").Text);
                Ui.Field<PasswordEntry>(onePasswordPage, "txtWebPassword").Password = "pw";
                Ui.Field<PasswordEntry>(onePasswordPage, "txtWebSecretKey").Password = "A3-SECRET";
                Ui.Field<ComboBox>(onePasswordPage, "cbRegion").SetValue<OnePasswordWebEndpoint>(region => region == OnePasswordWebEndpoint.EU);
                Assert.True(onePasswordPage.Save());
                onePasswordPage.Destroy();
            });

            Assert.Equal((item.Id, "Router"), (bitwarden.Credentials.BitwardenAccountId, bitwarden.Credentials.BitwardenAccountName));
            // Resolution goes through CredentialTypeManager, not the page: the vault entry yields
            // the stored item's user name and password.
            var resolved = CredentialTypeManager.GetProcessedCredentials(bitwarden, DataEntryConnectionType.Username);
            Assert.Equal(("admin", "r0uter"), (resolved.UserName, resolved.Password));
            resolved = CredentialTypeManager.GetProcessedCredentials(database, DataEntryConnectionType.Username);
            // For the connection-string entry, the user name and password are parsed from its
            // Username= and Password= parts, here "app" and "x".
            Assert.Equal(("app", "x"), (resolved.UserName, resolved.Password));
            Assert.Equal((ConnectionStringDataSourceType.MySQL, ConnectionStringDataProviderType.MySqlData), (database.Credentials.DataSourceType, database.Credentials.DataProviderType));
            // Changing the data source and provider on the page leaves the connection string text
            // as it was.
            Assert.Equal("Host=db;Username=app;Password=x", database.Credentials.ConnectionString);
            Assert.Equal(("pw", "A3-SECRET", OnePasswordWebEndpoint.EU), (onePassword.Credentials.OnePasswordDatabasePassword, onePassword.Credentials.OnePasswordSecretKey, onePassword.Credentials.OnePasswordWebEndpoint));
            // Save also fills OnePasswordUuid, which the test checks only by its length.
            Assert.Equal(26, onePassword.Credentials.OnePasswordUuid.Length);
        }

        [Fact]
        public void CyberArkAimPageStaysLockedWithoutALicence()
        {
            var entry = new Connection { ConnectionType = ConnectionType.Credential };
            entry.Credentials.CredentialType = CredentialResolverConnectionType.CyberArkAim;
            entry.Credentials.CyberArkAimSafeName = "Servers";
            this.program.Run(() =>
            {
                var page = new CyberArkAimCredentialSettingsView(entry);
                Assert.True(Ui.Field<Grid>(page, "gridInvalidLicense").Visible);
                Assert.Contains("CyberArk AIM", Ui.Field<Label>(page, "lblTitle").Text);
                Assert.False(Ui.Field<global::Gtk.Box>(page, "boxSettings").Sensitive);
                Assert.Equal("Servers", Ui.Field<Entry>(page, "txtSafeName").Text);
                page.Destroy();
            });
        }

        [Fact]
        public void CredentialPagesOpenTheAccountSettingsWindowBehindTheLicence()
        {
            var onePassword = new Connection { ConnectionType = ConnectionType.Credential };
            onePassword.Credentials.CredentialType = CredentialResolverConnectionType.OnePassword;
            onePassword.Credentials.OnePasswordMode = OnePasswordModeType.Web;
            onePassword.Credentials.OnePasswordUseMyAccountSettings = true;
            var cyberArk = new Connection { ConnectionType = ConnectionType.Credential };
            cyberArk.Credentials.CredentialType = CredentialResolverConnectionType.CyberArkAim;
            var opened = this.program.Run(() =>
            {
                var shown = new List<string>();
                // Each call arms a fresh watcher that records the modal window's type name, then
                // cancels and hides it so its blocking Run returns; it must be called after the
                // page is built and before the click.
                void Answer() => Ui.WhenShown<BaseModalDialog>(window => { shown.Add(window.GetType().Name); window.Respond(global::Gtk.ResponseType.Cancel); window.Hide(); });
                var page = new OnePasswordCredentialSettingsView(onePassword);
                Answer();
                Ui.Field<Button>(page, "butWebTitle").Click();
                page.Destroy();

                // Without a licence, checking the box of CyberArk AIM opens nothing.
                var aim = new CyberArkAimCredentialSettingsView(cyberArk);
                // No window comes for this watcher; it stops at the next GTK call of a test or
                // after ten seconds, so it cannot answer a window from a later test.
                Answer();
                Ui.Field<CheckButton>(aim, "chkUseMyAccount").Active = true;
                aim.Destroy();
                return shown;
            });
            // Exactly one name is expected: the button on the 1Password page opens the account
            // settings window, and checking the box on the unlicensed page opens nothing.
            Assert.Equal(new[] { nameof(Client.Windows.MyAccountSettings.MyAccountSettingWindow) }, opened);
        }

        [Fact]
        public void DocumentPagesShowAndSaveTheDocument()
        {
            var file = Path.Combine(this.program.Home, "manual.pdf");
            File.WriteAllBytes(file, new byte[1536]);
            var pdf = new Connection { ConnectionType = ConnectionType.Document };
            pdf.Document.DocumentType = DocumentConnectionType.PDF;
            pdf.Document.PDFViewer = PDFViewerType.Native;

            var note = new Connection { ConnectionType = ConnectionType.Document };
            note.Document.DocumentType = DocumentConnectionType.TextRtf;
            note.Document.Data = StringUtils.ToBytes(RtfHelperService.ToRtf("Hello\nWorld"));

            var page = new Connection { ConnectionType = ConnectionType.Document };
            page.Document.DocumentType = DocumentConnectionType.HtmlEditor;
            page.Document.Data = Encoding.UTF8.GetBytes("# Title\r\nline");

            this.program.Run(() =>
            {
                var pdfPage = new PDFDocumentSettingsView(pdf);
                // The viewer combo offers Pdfium before Native.
                Assert.Equal(new[] { PDFViewerType.Pdfium, PDFViewerType.Native }, Values<PDFViewerType>(Ui.Field<ComboBox>(pdfPage, "cbMode")));
                Ui.Field<ComboBox>(pdfPage, "cbMode").SetValue<PDFViewerType>(viewer => viewer == PDFViewerType.Pdfium);
                // The file path is typed into the nested default document view, which the PDF page
                // saves as a linked file: External mode, file name only and size 1536.
                Ui.Field<Entry>(Ui.Field<DefaultDocumentSettingsView>(pdfPage, "defaultDocumentSettingsView"), "txtURI").Text = file;
                Assert.True(pdfPage.Save());
                pdfPage.Destroy();

                var notePage = new TextRTFDocumentSettingsView(note);
                var text = Ui.Field<TextView>(notePage, "txtTextView");
                // The view shows the plain text from the stored RTF, not the RTF markup.
                Assert.Equal("Hello\nWorld", text.Buffer.Text);
                // Braces and a non-ASCII letter are typed so that the round trip to RTF and back
                // through ToText must keep them.
                text.Buffer.Text = "Hello\nMars {ü}";
                Assert.True(notePage.Save());
                notePage.Destroy();

                var htmlPage = new HTMLEditorDocumentSettingsView(page);
                var editor = Ui.Field<MarkDownEditorView>(htmlPage, "markDownEditor");
                // The stored data has a CRLF line end, but the editor shows LF only.
                Assert.Equal("# Title\nline", editor.Text);
                editor.Text = "# Title\n\n*new*";
                Assert.True(htmlPage.Save());
                htmlPage.Destroy();
            });

            Assert.Equal((PDFViewerType.Pdfium, "manual.pdf", 1536L, DocumentDataMode.External), (pdf.Document.PDFViewer, pdf.Document.Filename, pdf.Document.Size, pdf.Document.DocumentDataMode));
            Assert.Equal((DocumentDataMode.Embedded, "Hello\nMars {ü}"), (note.Document.DocumentDataMode, RtfHelperService.ToText(StringUtils.FromBytes(note.Document.Data))));
            Assert.False(string.IsNullOrEmpty(note.Document.EmbeddedDataID));
            // The markdown is saved as UTF-8 bytes in Embedded mode, exactly as typed.
            Assert.Equal((DocumentDataMode.Embedded, "# Title\n\n*new*"), (page.Document.DocumentDataMode, Encoding.UTF8.GetString(page.Document.Data)));
        }

        [Fact]
        public void LinkedDocumentWithNoSuchFileIsSavedEmpty()
        {
            // Two cases that name no readable file: an empty path and a path in the home folder
            // that was never written.
            foreach (var path in new[] { "", Path.Combine(this.program.Home, "missing.xlsx") })
            {
                var sheet = new Connection { Name = "Sheet", ConnectionType = ConnectionType.Document };
                sheet.Document.DocumentType = DocumentConnectionType.Excel;
                this.program.Run(() =>
                {
                    var page = new DefaultDocumentSettingsView(sheet);
                    Ui.Field<Entry>(page, "txtURI").Text = path;
                    Assert.True(page.Save());
                    page.Destroy();
                    // The entry is also stored in the data source, so the GetDocumentData check
                    // runs against stored data.
                    DataSourceService.DataSource.SaveConnection(sheet);
                });

                // Neither case leaves a size or embedded data behind: Size is 0 and the embedded
                // data is null.
                Assert.Equal((0L, null), (sheet.Document.Size, sheet.EmbeddedDataInfo.Data));
                Assert.Null(AttachmentManager.GetDocumentData(sheet));
                // Each case removes its stored entry, so the second iteration starts without the
                // first one's entry.
                DataSourceService.DataSource.DeleteConnection(sheet);
            }
        }

        [Fact]
        public void DocumentModeChangeIsSignalledToTheEditor()
        {
            var entry = new Connection { ConnectionType = ConnectionType.Document };
            entry.Document.DocumentType = DocumentConnectionType.Word;
            entry.Document.Filename = "/srv/share/plan.docx";
            var editor = new SignalRecorder();
            // From here the recorder receives option-change signals; the finally block below
            // unregisters it even when an assert fails.
            OptionChangeManager.RegisterDispatcher(editor, true);
            try
            {
                this.program.Run(() =>
                {
                    var page = new DefaultDocumentSettingsView(entry);
                    Assert.Equal("/srv/share/plan.docx", Ui.Field<Entry>(page, "txtURI").Text);
                    // Switching to Binary must empty the URI field and show the navigate button,
                    // as the next two asserts check.
                    Ui.Field<ComboBox>(page, "cbMode").SetValue<DocumentDataMode>(mode => mode == DocumentDataMode.Binary);
                    Assert.True(Ui.Field<Button>(page, "butNavigate").Visible);
                    Assert.Equal(string.Empty, Ui.Field<Entry>(page, "txtURI").Text);
                    Ui.Field<Entry>(page, "txtURI").Text = "https://docs.example/plan";
                    Assert.True(page.Save());
                    page.Destroy();
                });
            }
            finally
            {
                OptionChangeManager.UnregisterDispatcher(editor);
            }

            // The last signal recorded is the mode change, named "documentDataMode" and carrying
            // the new enum value.
            Assert.Equal(("documentDataMode", (object)DocumentDataMode.Binary), editor.Signals.Last());
            // The typed URL is saved as the file name, and Size is expected to be -1 rather than a
            // byte count.
            Assert.Equal((DocumentDataMode.Binary, "https://docs.example/plan", -1L), (entry.Document.DocumentDataMode, entry.Document.Filename, entry.Document.Size));
        }

        /// <summary>
        /// Returns the values stored in column 1 of every row of the combo's model, in row order; T
        /// must match the type kept in that column, or the cast throws.
        /// </summary>
        private static T[] Values<T>(ComboBox combo)
        {
            var values = new List<T>();
            combo.Model.Foreach((model, path, iter) =>
            {
                values.Add((T)model.GetValue(iter, 1));
                // Returning false tells the model's Foreach to go on to the next row; true would
                // stop the walk.
                return false;
            });
            return values.ToArray();
        }

        /// <summary>
        /// Stands in for the editor as an option-change dispatcher and keeps every signal it is
        /// sent.
        /// </summary>
        private class SignalRecorder : IOptionChangeDispatcher
        {
            public bool IsReady { get; set; }

            /// <summary>
            /// Signals are kept in arrival order, so Last gives the most recent one.
            /// </summary>
            public List<(string, object)> Signals { get; } = new List<(string, object)>();

            /// <summary>
            /// Only the option name and value are kept; the sender is dropped.
            /// </summary>
            public void DispatchSignal(object sender, string optionName, object option) => this.Signals.Add((optionName, option));
        }
    }
}
