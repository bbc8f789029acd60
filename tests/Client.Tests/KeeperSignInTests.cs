/*
 * Drives the Keeper sign-in paths of the client on the GTK loop through GtkProgram.Run. Each test
 * first registers an account with KeeperCloud, then queues window handlers with Ui.WhenShown, and
 * only then triggers the sign-in, because that call returns only after the windows are answered,
 * as the assertions right after it rely on. The handlers answer the two-factor, device approval,
 * data key, single sign-on and resolving windows, sometimes with a wrong answer first to reach the
 * invalid-code state. Every account built by Account holds the same two records, so a completed
 * sign-in yields 2 records and a cancelled one yields null.
 */
namespace Client.Tests
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Client.Helpers;
    using Client.Views.Connections.CredentialSettings;
    using Client.Windows;
    using Client.Windows.Select;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using KeeperSecurity.Authentication;
    using KeeperSecurity.Vault;
    using OtpNet;
    using Xunit;
    using Button = global::Gtk.Button;
    using ComboBox = global::Gtk.ComboBox;
    using Dialog = global::Gtk.Dialog;
    using Entry = global::Gtk.Entry;
    using Label = global::Gtk.Label;
    using TreeView = global::Gtk.TreeView;

    /// <summary>
    /// Tests in the "Gtk" collection share the GtkProgram fixture, and xUnit never runs tests of
    /// one collection in parallel.
    /// </summary>
    [Collection("Gtk")]
    public class KeeperSignInTests
    {
        /// <summary>
        /// Used for every account added to the cloud and for every non-SSO sign-in in SignIn.
        /// </summary>
        private const string Password = "correct horse";

        private readonly GtkProgram program;

        /// <summary>
        /// xUnit injects the collection's shared GtkProgram fixture here.
        /// </summary>
        public KeeperSignInTests(GtkProgram program) => this.program = program;

        /// <summary>
        /// Each use calls Open again, yet the tests add an account through one use and read its
        /// messages or pending requests through another.
        /// </summary>
        private static KeeperCloud Cloud => KeeperCloud.Open(KeeperEndpoint.DefaultServer);

        [Fact]
        public void BrowseSignsInWithTheTwoFactorCodeAndListsTheRecords()
        {
            // 20 random bytes as a Base32 authenticator secret; the same string later yields both
            // the valid code and WrongCode's refused one.
            var secret = Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));
            var account = Account("ada@example.com");
            account.TwoFactorSecret = secret;
            Cloud.AddAccount(account, Password);

            // A credential entry that already carries a user name and password, so browsing signs
            // in without asking for them first.
            var connection = new Connection { Name = "Keeper", ConnectionType = ConnectionType.Credential };
            connection.Credentials.CredentialType = CredentialResolverConnectionType.KeeperEnterprise;
            connection.Credentials.KeeperUsername = "ada@example.com";
            connection.Credentials.KeeperPassword = Password;

            // Filled inside the GTK run and asserted after Run returns.
            string[] listed = null;
            this.program.Run(() =>
            {
                var view = new KeeperCredentialSettingsView(connection);
                // The first two-factor window gets a code outside the accepted steps; the nested
                // handler then waits for the retry window.
                Ui.WhenShown<KeeperTwoFactorWindow>(first =>
                {
                    Assert.False(Ui.Field<Label>(first, "lblInvalidCode").Visible);
                    // The account has only an authenticator secret, so the window offers that
                    // channel and hides the push button.
                    Assert.Equal(TwoFactorChannel.Authenticator, first.ChannelInfo.Channel);
                    Assert.False(Ui.Field<Button>(first, "butDuoPush").Visible);
                    Ui.Field<Entry>(first, "txtCode").Text = WrongCode(secret);
                    Ui.Button(first, "OK").Click();
                    // The predicate skips the first window instance, which may still be listed,
                    // and waits for a new one whose private invalidCode flag is set.
                    Ui.WhenShown<KeeperTwoFactorWindow>(second =>
                    {
                        Assert.True(Ui.Field<Label>(second, "lblInvalidCode").Visible);
                        // Computes the current code from the secret.
                        Ui.Field<Entry>(second, "txtCode").Text = new Totp(Base32Encoding.ToBytes(secret)).ComputeTotp();
                        Ui.Button(second, "OK").Click();
                    }, second => second != first && Ui.Field<bool>(second, "invalidCode"));
                });
                // Collects the rows, then selects path "1", the second row, which by the order
                // asserted below is the Web server record.
                Ui.WhenShown<SelectKeeperCredentialsWindow>(select =>
                {
                    var tree = Ui.Field<TreeView>(select, "tvRecords");
                    listed = Rows(tree);
                    tree.Selection.SelectPath(new global::Gtk.TreePath("1"));
                    Ui.Button(select, "OK").Click();
                });

                // The click runs the whole sign-in; the handlers queued above fire while it waits.
                Ui.Field<Button>(view, "butBrowseCredentials").Click();

                // The view shows the chosen record's title, and Save stores its Uid as
                // KeeperAccountId.
                Assert.Equal("Web server", Ui.Field<Entry>(view, "txtCredentials").Text);
                Assert.True(view.Save());
                view.Destroy();
            });

            // Rows read as title|login|folder name; the Database record is in no folder, so its
            // third column is empty.
            Assert.Equal(new[] { "Database|sa|", "Web server|admin|Servers" }, listed);
            Assert.Equal("rec-web", connection.Credentials.KeeperAccountId);
        }

        [Fact]
        public void TheKeeperPageKeepsOnlyWhatItsLoginTypeSignsInWith()
        {
            var connection = new Connection { Name = "Keeper", ConnectionType = ConnectionType.Credential };
            connection.Credentials.CredentialType = CredentialResolverConnectionType.KeeperEnterprise;
            // Starts as an admin-user login carrying a user name, alternate-password and
            // always-prompt settings.
            connection.Credentials.KeeperLoginType = KeeperLoginType.AdminUser;
            connection.Credentials.KeeperUsername = "admin@example.com";
            connection.Credentials.KeeperUseAlternatePassword = true;
            connection.Credentials.KeeperAlwaysPromptForPassword = true;
            connection.Credentials.KeeperAccountId = "rec-web";

            this.program.Run(() =>
            {
                var view = new KeeperCredentialSettingsView(connection);
                // SetValue picks the combo item whose value matches the predicate.
                Ui.Field<ComboBox>(view, "cbLoginType").SetValue<KeeperLoginType>(type => type == KeeperLoginType.Sso);
                Ui.Field<Entry>(view, "txtEnterpriseDomain").Text = "example.com";
                Assert.True(view.Save());
                view.Destroy();
            });

            Assert.Equal(KeeperLoginType.Sso, connection.Credentials.KeeperLoginType);
            Assert.Equal("example.com", connection.Credentials.KeeperEnterpriseDomain);
            // After switching to Sso, Save cleared the user name and the prompt flag.
            Assert.Equal(string.Empty, connection.Credentials.KeeperUsername);
            Assert.False(connection.Credentials.KeeperAlwaysPromptForPassword);
        }

        [Fact]
        public void ANewDeviceIsApprovedByTheEmailCodeOrFromAnotherDeviceAndThenRemembered()
        {
            var account = Account("bob@example.com");
            // Makes the first sign-in from this device wait for approval.
            account.RequireDeviceApproval = true;
            Cloud.AddAccount(account, Password);

            // E-mail: a wrong code is refused, the code of the e-mail approves the device.
            this.program.Run(() =>
            {
                // Accepts the approval window with its default channel, which the comment above
                // calls e-mail.
                Ui.WhenShown<KeeperDeviceApprovalWindow>(channels => Ui.Button(channels, "OK").Click());
                Ui.WhenShown<KeeperConfirmationWindow>(first =>
                {
                    Assert.False(Ui.Field<Label>(first, "lblInvalidCode").Visible);
                    Ui.Field<Entry>(first, "txtCode").Text = "not the code";
                    Ui.Button(first, "OK").Click();
                    Ui.WhenShown<KeeperConfirmationWindow>(second =>
                    {
                        Assert.True(Ui.Field<Label>(second, "lblInvalidCode").Visible);
                        // The last message the cloud sent to this account carries the code that
                        // approves the device.
                        Ui.Field<Entry>(second, "txtCode").Text = Cloud.Messages("bob@example.com").Last().Code;
                        Ui.Button(second, "OK").Click();
                    });
                });
                // Both records arrive once the device is approved.
                Assert.Equal(2, SignIn(KeeperLoginType.User, "bob@example.com").Length);
            });

            // The device is remembered: the next sign-in asks nothing.
            Assert.Equal(2, this.program.Run(() => SignIn(KeeperLoginType.User, "bob@example.com")).Length);

            // Keeper push, approved on another device while the confirmation waits.
            var pushed = Account("carol@example.com");
            // A second account, so this device is still unknown to it.
            pushed.RequireDeviceApproval = true;
            Cloud.AddAccount(pushed, Password);
            this.program.Run(() =>
            {
                Ui.WhenShown<KeeperDeviceApprovalWindow>(channels =>
                {
                    // Chooses the second entry of cbChannel, the channel that is then approved
                    // from elsewhere.
                    Ui.Field<ComboBox>(channels, "cbChannel").Active = 1;
                    Ui.Button(channels, "OK").Click();
                });
                Ui.WhenShown<KeeperConfirmationWindow>(waiting =>
                {
                    // While waiting, the OK button is hidden. The approval runs on a worker task
                    // so that the GTK loop keeps serving the waiting window. Single expects
                    // exactly one pending device.
                    Assert.False(Ui.Field<Button>(waiting, "butOk").Visible);
                    Task.Run(() => Cloud.ApproveDevice("carol@example.com", Cloud.PendingDevices("carol@example.com").Single()));
                });
                Assert.Equal(2, SignIn(KeeperLoginType.User, "carol@example.com").Length);
            });
        }

        [Fact]
        public void ASingleSignOnDeviceWaitsForTheDataKeyUntilItIsShared()
        {
            var account = Account("dan@example.com");
            // With an enterprise domain, SignIn reaches this account by its domain instead of a
            // user name.
            account.EnterpriseDomain = "example.com";
            account.RequireDataKeyApproval = true;
            Cloud.AddAccount(account, Password);

            this.program.Run(() =>
            {
                WhenSingleSignOnShown(sso =>
                {
                    // The single sign-on dialog has exactly one entry, which takes the password.
                    Ui.Entries(sso).Single().Text = Password;
                    Ui.Button(sso, "OK").Click();
                });
                Ui.WhenShown<KeeperDataKeyWindow>(channels =>
                {
                    Ui.Field<ComboBox>(channels, "cbChannel").Active = 1;
                    Ui.Button(channels, "OK").Click();
                });
                Ui.WhenShown<KeeperConfirmationWindow>(waiting =>
                {
                    // Shares the data key from a worker task while the confirmation window waits;
                    // exactly one pending request is expected.
                    Task.Run(() => Cloud.ApproveDataKey("dan@example.com", Cloud.PendingDataKeyRequests("dan@example.com").Single()));
                });
                // An Sso sign-in passes the domain as the user name and an empty password.
                Assert.Equal(2, SignIn(KeeperLoginType.Sso, "example.com").Length);
            });

            // Cancelled while waiting for the data key: nothing is signed in.
            var refused = Account("erin@example.com");
            // Its own domain, so this sign-in cannot reach the first SSO account.
            refused.EnterpriseDomain = "erin.example.com";
            refused.RequireDataKeyApproval = true;
            Cloud.AddAccount(refused, Password);
            this.program.Run(() =>
            {
                WhenSingleSignOnShown(sso =>
                {
                    Ui.Entries(sso).Single().Text = Password;
                    Ui.Button(sso, "OK").Click();
                });
                Ui.WhenShown<KeeperDataKeyWindow>(channels => Ui.Button(channels, "OK").Click());
                // Cancelling during the wait makes the sign-in return no records.
                Ui.WhenShown<KeeperConfirmationWindow>(waiting => Ui.Button(waiting, "Cancel").Click());
                Assert.Null(SignIn(KeeperLoginType.Sso, "erin.example.com"));
            });
        }

        [Fact]
        public void CancellingTheResolvingWindowGivesNoVault()
        {
            var account = Account("fay@example.com");
            account.TwoFactorSecret = Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));
            Cloud.AddAccount(account, Password);

            this.program.Run(() =>
            {
                Ui.WhenShown<KeeperTwoFactorWindow>(twoFactor =>
                {
                    // The resolving window is already open when the two-factor window appears;
                    // Single requires exactly one of them.
                    var resolving = global::Gtk.Window.ListToplevels().OfType<KeeperResolvingWindow>().Single();
                    Ui.Button(resolving, "Cancel").Click();
                    Ui.Button(twoFactor, "Cancel").Click();
                });
                Assert.Null(SignIn(KeeperLoginType.User, "fay@example.com"));
                // No resolving window remains open after the cancelled sign-in.
                Assert.Empty(global::Gtk.Window.ListToplevels().OfType<KeeperResolvingWindow>());
            });
        }

        /// <summary>
        /// Calls GetAccounts with an empty password for Sso and Password otherwise, and returns
        /// Item2: the records, or null when the sign-in was cancelled.
        /// </summary>
        private static IKeeperRecord[] SignIn(KeeperLoginType loginType, string username)
            => KeeperManager.GetAccounts(loginType, username, loginType == KeeperLoginType.Sso ? string.Empty : Password, false, null).Item2;

        /// <summary>
        /// Answers the single sign-on prompt, a plain dialog, once it is shown.
        /// </summary>
        private static void WhenSingleSignOnShown(Action<Dialog> action)
        {
            // Polls every 50 ms. The callback returns true to keep the timer until a visible
            // dialog with that title exists; it then runs the action once and returns false, which
            // removes the timer.
            GLib.Timeout.Add(50, () =>
            {
                var dialog = global::Gtk.Window.ListToplevels().OfType<Dialog>().FirstOrDefault(d => d.Visible && d.Title == "Keeper single sign-on");
                if (dialog != null)
                {
                    action(dialog);
                }

                return dialog == null;
            });
        }

        /// <summary>
        /// Builds the same two records for every account: a typed record with login and password
        /// fields, and a legacy password record.
        /// </summary>
        private static KeeperCloudAccount Account(string username)
        {
            var account = new KeeperCloudAccount { Username = username };
            var web = new TypedRecord { Title = "Web server", Uid = "rec-web" };
            web.Fields.Add(new TypedField { FieldName = "login", Value = "admin" });
            web.Fields.Add(new TypedField { FieldName = "password", Value = "s3cret" });
            account.TypedRecords.Add(web);
            account.PasswordRecords.Add(new PasswordRecord { Title = "Database", Uid = "rec-db", Login = "sa", Password = "db-pass" });
            account.Folders.Add(new FolderNode { FolderUid = "f-servers", Name = "Servers" });
            // Maps the web record to the Servers folder, so its row shows "Servers" as the folder.
            account.RecordFolders["rec-web"] = "f-servers";
            return account;
        }

        private static string[] Rows(TreeView tree)
        {
            var rows = new System.Collections.Generic.List<string>();
            // Foreach visits every row, children included; returning false lets it go on to the
            // next one.
            tree.Model.Foreach((model, path, iter) =>
            {
                rows.Add($"{model.GetValue(iter, 0)}|{model.GetValue(iter, 1)}|{model.GetValue(iter, 2)}");
                return false;
            });
            return rows.ToArray();
        }

        /// <summary>
        /// A code the authenticator does not give now, nor one step before or after.
        /// </summary>
        private static string WrongCode(string secret)
        {
            var totp = new Totp(Base32Encoding.ToBytes(secret));
            // Codes for the current 30-second step and the steps just before and after it, with
            // the times taken from now.
            var valid = new[] { -30, 0, 30 }.Select(offset => totp.ComputeTotp(DateTime.UtcNow.AddSeconds(offset))).ToArray();
            // Tries 000000, 111111 and so on up to 999999 and takes the first that is not valid.
            // At most three are valid, so one is always found; for example, if the current code is
            // 000000, it returns 111111.
            return Enumerable.Range(0, 10).Select(digit => new string((char)('0' + digit), 6)).First(code => !valid.Contains(code));
        }
    }
}
