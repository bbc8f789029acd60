/*
 * Drives the main GTK window, its menus, dashboard and dialogs, then checks what reaches the data
 * source and the entry tree. Each UI step runs through program.Run, and Ui.WhenShown queues a
 * handler before the action that opens the window, so the handler answers the dialog the action
 * shows. Entries a test saves are recorded in `added`. Dispose deletes them and the local
 * templates file, then refreshes the main view, so later tests in the Gtk collection start from
 * the same tree.
 */
namespace Client.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Client.Helpers;
    using Client.Views.Connections;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Xunit;
    using Gtk = global::Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    [Collection("Gtk")]
    public class ConnectionEditorTests : IDisposable
    {
        private readonly GtkProgram program;
        /// <summary>
        /// Every connection a test saves must be added here, or it stays in the data source after
        /// the test.
        /// </summary>
        private readonly List<Connection> added = new List<Connection>();

        public ConnectionEditorTests(GtkProgram program) => this.program = program;

        public void Dispose()
        {
            // Deletes through the data source. The tree only catches up when RefreshView runs
            // after the deletes.
            this.added.ForEach(c => DataSourceService.DataSource.DeleteConnection(c));
            File.Delete(TemplateService.LocalTemplatesFileName);
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }

        [Fact]
        public void AddsAnEntryOfAChosenTypeEditsItAndDeletesIt()
        {
            // Add credentials offers the credential kinds only.
            var kinds = this.program.Run(() =>
            {
                // Filled by the editor handler. It stays null if the editor never opens, and the
                // comparison below then fails.
                string[] labels = null;
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    labels = Radios(editor).Select(r => r.Label).ToArray();
                    // Cancel closes the editor without saving, so this step adds nothing to clean
                    // up.
                    editor.Respond(Gtk.ResponseType.Cancel);
                });
                // Activated after the handler is queued, so the handler catches the editor this
                // menu item opens.
                MenuItem("Add credentials").Activate();
                return labels;
            });
            // The comparison is order-sensitive, so it also checks the order in which the kinds
            // are listed.
            Assert.Equal(new[] { "API key", "Bitwarden", "Connection string", "CyberArk AIM", "Keeper Enterprise", "1Password" }, kinds);

            // The root dashboard's Add entry offers every type, in an editor that fits the screen.
            var height = this.program.Run(() =>
            {
                var minimum = 0;
                // Selecting the root shows the root's dashboard, whose Add entry action is the one
                // clicked below.
                UIManager.FrmMain.SelectConnection(DataSourceService.DataSource.Engine.Connections.Single(c => c.ConnectionType == ConnectionType.Root).ID);
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    Assert.Contains(Radios(editor), r => r.Label == "PDF");
                    Assert.Contains(Radios(editor), r => r.Label == Daldevel.RemoteDesktopManager.Properties.BusinessResources.SessionToolConnectionType_AppleScript);
                    // Wi-Fi is picked before Web browser to switch the editor's type once. The
                    // saved entry must come out as a web browser entry.
                    Radio(editor, "Wi-Fi").Active = true;
                    Radio(editor, "Web browser").Active = true;
                    // The minimum height is measured after the type switch, when the web browser
                    // page is shown, and is checked against 1 to 700 below.
                    editor.GetPreferredHeight(out minimum, out _);
                    Ui.Field<Gtk.Entry>(editor, "txtName").Text = "Intranet";
                    Ui.Field<Gtk.Entry>(editor, "txtFolder").Text = "Editor";
                    // The web browser page is found by its type among the stack's children,
                    // because the URL field lives on that page and not on the editor.
                    var page = Ui.Field<Gtk.Stack>(editor, "stack").Children.OfType<Client.Views.Connections.ConnectionSettings.WebBrowserConnectionSettings.WebBrowserConnectionSettingsView>().Single();
                    Ui.Field<Gtk.Entry>(page, "txtUrl").Text = "https://intranet.example";
                    Ui.Button(editor, "OK").Click();
                });
                var dashboard = Ui.Field<Client.Views.Dashboard.BaseDashboardView>(UIManager.FrmMain, "dashboard");
                // The Add entry item is found by its title label, and its child button is clicked
                // only after the editor handler is queued.
                var add = Ui.Field<Client.Views.Controls.Dashboard.DashboardActionList>(dashboard, "actionList").Children.OfType<Client.Views.Controls.Dashboard.DashboardActionItem>().First(i => Ui.Field<Gtk.Label>(i, "lblTitle").Text == "Add entry");
                ((Gtk.Button)add.Child).Click();
                return minimum;
            });

            Assert.InRange(height, 1, 700);
            var saved = DataSourceService.DataSource.GetConnections().Single(c => c.Name == "Intranet");
            this.added.Add(saved);
            // The group comes from the txtFolder text typed in the editor.
            Assert.Equal((ConnectionType.WebBrowser, "Editor"), (saved.ConnectionType, saved.Group));
            // A web browser entry must not carry the data-entry type element in its serialized
            // form.
            Assert.DoesNotContain("<DataEntryConnectionType>", SerializationManager.SaveObjectToString(saved));
            Assert.Equal("intranet.example", ConnectionTypeService.GetHost(saved));
            Assert.Contains("Intranet", this.TreeNames());

            // The engine's own instance is handed to the editor, so the edit is applied to the
            // stored connection.
            var stored = DataSourceService.DataSource.Engine.FindConnection(saved.ID);
            this.program.Run(() =>
            {
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    // An existing entry opens with the type selection locked.
                    Assert.False(Ui.Field<TypeDescriptorSelectionView>(editor, "typeSelection").AllowChangeType);
                    Ui.Field<Gtk.Entry>(editor, "txtName").Text = "Intranet portal";
                    Ui.Button(editor, "OK").Click();
                });
                ActionManager.ShowConnectionEditor(new ConnectionEditorParameters { Connection = stored });
            });
            Assert.Equal("Intranet portal", DataSourceService.DataSource.GetConnections().Single(c => c.ID == saved.ID).Name);
            Assert.Contains("Intranet portal", this.TreeNames());

            // Delete asks first; No keeps the entry.
            foreach (var answer in new[] { Gtk.ResponseType.No, Gtk.ResponseType.Yes })
            {
                this.program.Run(() =>
                {
                    UIManager.FrmMain.SelectConnection(saved.ID);
                    Ui.WhenShown<Gtk.MessageDialog>(dialog => dialog.Respond(answer));
                    MenuItem("Delete").Activate();
                });
                Assert.Equal(answer == Gtk.ResponseType.No, DataSourceService.DataSource.GetConnections().Any(c => c.ID == saved.ID));
            }

            Assert.DoesNotContain("Intranet portal", this.TreeNames());
        }

        [Fact]
        public void AFolderRenamedShowsAtOnceWithItsEntriesAndIsDeletedWithThem()
        {
            // The other entry's group, Racks2, shares its prefix with Racks. The rename and delete
            // must leave it alone, and the final assertion checks that.
            var folder = new Connection { Name = "Racks", Group = "Racks", ConnectionType = ConnectionType.Group };
            var entry = new Connection { Name = "Rack login", Group = "Racks\\Row A", ConnectionType = ConnectionType.Credential };
            var other = new Connection { Name = "Racks2 login", Group = "Racks2", ConnectionType = ConnectionType.Credential };
            this.added.AddRange(new[] { folder, entry, other });
            this.added.ForEach(c => DataSourceService.DataSource.SaveConnection(c));
            this.program.Run(() =>
            {
                // Refreshes so the tree holds the newly saved connections before the folder is
                // selected.
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(folder.ID);
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    Ui.Field<Gtk.Entry>(editor, "txtName").Text = "Cabinets";
                    Ui.Button(editor, "OK").Click();
                });
                MenuItem("Properties").Activate();
            });

            // Skips rows up to the renamed folder. The next three rows must be the folder, its
            // subfolder and the entry, in tree order.
            Assert.Equal(new[] { "Cabinets", "Row A", "Rack login" }, this.TreeNames().SkipWhile(n => n != "Cabinets").Take(3));
            // Renaming the folder must also rewrite the stored group path of the entries below it.
            Assert.Equal("Cabinets\\Row A", DataSourceService.DataSource.GetConnections().Single(c => c.ID == entry.ID).Group);

            this.program.Run(() =>
            {
                UIManager.FrmMain.SelectConnection(folder.ID);
                Ui.WhenShown<Gtk.MessageDialog>(dialog => dialog.Respond(Gtk.ResponseType.Yes));
                MenuItem("Delete").Activate();
            });
            // Of the connections this test saved, only the one in Racks2 may remain after the
            // folder is deleted.
            Assert.Equal(new[] { other.ID }, DataSourceService.DataSource.GetConnections().Where(c => this.added.Any(a => a.ID == c.ID)).Select(c => c.ID));
            Assert.DoesNotContain("Cabinets", this.TreeNames());
        }

        [Fact]
        public void PropertiesOfTheRootSaveItsPages()
        {
            var root = DataSourceService.DataSource.Engine.Connections.Single(c => c.ConnectionType == ConnectionType.Root);
            // The label is kept so the finally block can restore the shared root for the other
            // tests.
            var label = root.Root.TreeViewCustomField1ColumnLabel;
            try
            {
                this.program.Run(() =>
                {
                    UIManager.FrmMain.SelectConnection(root.ID);
                    Ui.WhenShown<ConnectionEditorWindow>(editor =>
                    {
                        var stack = Ui.Field<Gtk.Stack>(editor, "stack");
                        Ui.Field<Gtk.CheckButton>(stack.Children.OfType<ConnectionRootSettingsView>().Single(), "chkAllowRTFDescription").Active = true;
                        Ui.Field<Gtk.Entry>(stack.Children.OfType<ConnectionRootUserInterfaceSettingsView>().Single(), "txtCustomField1").Text = "Rack";
                        Ui.Button(editor, "OK").Click();
                    });
                    MenuItem("Properties").Activate();
                });

                var saved = DataSourceService.DataSource.GetConnections().Single(c => c.ID == root.ID);
                Assert.Equal((true, "Rack"), (saved.Root.AllowRTF, saved.Root.TreeViewCustomField1ColumnLabel));
            }
            finally
            {
                // Restores the root whether or not the assertions passed, and refreshes the view
                // so it shows the restored values.
                root.Root.AllowRTF = false;
                root.Root.TreeViewCustomField1ColumnLabel = label;
                DataSourceService.DataSource.SaveConnection(root);
                this.program.Run(() => UIManager.FrmMain.RefreshView(true));
            }
        }

        [Fact]
        public void ViewShowsTheEntryReadOnlyAndSavesNothing()
        {
            var entry = new Connection { Name = "Notes", ConnectionType = ConnectionType.DataEntry };
            entry.DataEntry.ConnectionTypeInfos = new[] { new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.SecureNote } };
            entry.MetaInformation.CustomField1Value = "kept";
            this.added.Add(entry);
            DataSourceService.DataSource.SaveConnection(entry);
            this.program.Run(() =>
            {
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    Assert.False(Ui.Field<Gtk.Entry>(editor, "txtName").IsEditable);
                    // The page stack must not contain any visible entry the user can type in.
                    Assert.DoesNotContain(Ui.Entries(Ui.Field<Gtk.Stack>(editor, "stack")), e => e.IsEditable && e.Visible);
                    // Text is still set and OK clicked, to prove that viewing does not save it
                    // even if the field changes.
                    Ui.Field<Gtk.Entry>(editor, "txtName").Text = "Changed";
                    Ui.Button(editor, "OK").Click();
                });
                ActionManager.ViewEntry(entry);
            });

            // The name read back from the data source is unchanged.
            Assert.Equal("Notes", DataSourceService.DataSource.GetConnections().Single(c => c.ID == entry.ID).Name);
        }

        [Fact]
        public void CommonPagesLoadFromAndSaveToTheEntry()
        {
            // Built in memory and never saved. The pages below are built directly on it, and their
            // Save writes only to this object.
            var entry = new Connection { Name = "Server", ConnectionType = ConnectionType.WebBrowser };
            entry.MetaInformation.CustomField1Title = "Rack";
            entry.MetaInformation.CustomField1Value = "A1";
            entry.Security.TimeBasedUsageDays = TimeBasedConnectionUsageDays.TheseDays;
            // SelectedDayOfWeek holds Days flags as an int. Here only Monday is set, so the page
            // must show Monday checked.
            entry.Security.SelectedDayOfWeek = (int)Days.Monday;
            entry.OTP.SourceMode = CredentialSourceMode.Specific;
            entry.OTP.Key = "JBSWY3DPEHPK3PXP";
            entry.OTP.TimeStep = 60;
            entry.Events.OpenCommentPrompt = true;
            entry.Template.Folder = "Web";
            entry.VPN.PortKnocks = new[] { new PortKnock { ProtocolType = PortKnockProtocolType.TCP, Port = 7000 } };
            var root = new Connection { ConnectionType = ConnectionType.Root };
            root.Root.TreeViewCustomField1ColumnLabel = "Rack";

            this.program.Run(() =>
            {
                var customFields = new ConnectionCustomFieldsSettingsView(entry);
                Assert.Equal("A1", Ui.Field<Gtk.Entry>(customFields, "txtCustomValue1").Text);
                Ui.Field<Gtk.Entry>(customFields, "txtCustomValue1").Text = "B2";
                Ui.Field<Gtk.CheckButton>(customFields, "chkVisible1").Active = true;

                var security = new ConnectionSecuritySettingsView(entry);
                Assert.True(Ui.Field<Gtk.CheckButton>(security, "chkMonday").Active);
                // The days grid is visible because TimeBasedUsageDays is TheseDays.
                Assert.True(Ui.Field<Gtk.Grid>(security, "gridDays").Visible);
                Ui.Field<Gtk.CheckButton>(security, "chkFriday").Active = true;

                var otp = new ConnectionOTPSettingsView(entry);
                Assert.Equal(60, Ui.Field<Gtk.SpinButton>(otp, "sbTimeStep").ValueAsInt);
                Ui.Field<Gtk.SpinButton>(otp, "sbTimeStep").Value = 45;

                var log = new ConnectionDataEntryLogSettingsView(entry);
                // The required-comment box is sensitive because OpenCommentPrompt is on.
                Assert.True(Ui.Field<Gtk.CheckButton>(log, "chkOpenCommentIsRequired").Sensitive);
                Ui.Field<Gtk.CheckButton>(log, "chkOpenCommentIsRequired").Active = true;

                var template = new ConnectionTemplateSettingsView(entry, ConnectionEditMode.EditTemplate);
                Assert.Equal("Web", Ui.Field<Gtk.ComboBox>(template, "cbTemplateFolder").Entry.Text);
                Ui.Field<Gtk.ComboBox>(template, "cbTemplateFolder").Entry.Text = "Intranet";

                var advanced = new ConnectionAdvancedSettingsView(entry);
                Assert.Equal(entry.ID.ToString(), Ui.Field<Gtk.Entry>(advanced, "txtSessionID").Text);
                // Index 1 of the combo is expected to be the DomainBackslashUserName format, as
                // the final assertions check.
                Ui.Field<Gtk.ComboBox>(advanced, "cbUsernameFormat").Active = 1;

                var permissions = new ConnectionPermissionsSettingsView(entry, false);
                var editors = Ui.Field<List<PermissionsEditorView>>(permissions, "permissionEditors");
                Ui.Field<Gtk.ComboBox>(permissions, "cbSecurityRole").SetValue<SecurityRoleOverride>(value => value == SecurityRoleOverride.Active);
                // The first permission editor is expected to govern General_View, which the final
                // assertions read back as Everyone.
                Ui.Field<Gtk.ComboBox>(editors[0], "cbSecurityRoleOverride").SetValue<SecurityRoleOverride>(value => value == SecurityRoleOverride.Everyone);

                var vpn = new ConnectionVPNSettingsView(entry);
                var knocks = Ui.Field<PortKnocksView>(vpn, "portKnocksView");
                // Add opens the popover with a port field. OK in the popover appends 8000 after
                // the existing 7000 knock.
                Ui.Button(knocks, "Add").Click();
                Ui.Field<Gtk.SpinButton>(knocks, "sbPort").Value = 8000;
                Ui.Button(Ui.Field<Gtk.Popover>(knocks, "popAddEdit"), "OK").Click();

                var rootPage = new ConnectionRootSettingsView(root);
                Ui.Field<Gtk.CheckButton>(rootPage, "chkAllowRTFDescription").Active = true;
                var rootInterface = new ConnectionRootUserInterfaceSettingsView(root);
                Assert.Equal("Rack", Ui.Field<Gtk.Entry>(rootInterface, "txtCustomField1").Text);
                Ui.Field<Gtk.Entry>(rootInterface, "txtCustomField2").Text = "Owner";

                // Every page's Save must return true. Only after that are the values checked on
                // the entry and root objects.
                Assert.All(new BaseConnectionSettingsView[] { customFields, security, otp, log, template, advanced, permissions, vpn, rootPage, rootInterface }, page => Assert.True(page.Save()));
            });

            Assert.Equal(("B2", true), (entry.MetaInformation.CustomField1Value, entry.MetaInformation.CustomField1Hidden));
            // Checking Friday adds to the stored flags, so Monday and Friday are set together.
            Assert.Equal((int)(Days.Monday | Days.Friday), entry.Security.SelectedDayOfWeek);
            // The key is unchanged because only the time step was edited on the page.
            Assert.Equal((45, "JBSWY3DPEHPK3PXP"), (entry.OTP.TimeStep, entry.OTP.Key));
            Assert.True(entry.Events.OpenCommentIsRequired);
            Assert.Equal("Intranet", entry.Template.Folder);
            Assert.Equal(ConnectionUserNameFormat.DomainBackslashUserName, entry.UserNameFormat);
            Assert.Equal(SecurityRoleOverride.Everyone, entry.Security.GetPermissions(SecurityRoleRight.General_View).Override);
            Assert.Equal(new[] { 7000, 8000 }, entry.VPN.PortKnocks.Select(k => k.Port));
            Assert.Equal((true, "Owner"), (root.Root.AllowRTF, root.Root.TreeViewCustomField2ColumnLabel));
        }

        [Fact]
        public void EntriesAreSavedAsTemplatesAndMadeFromThemFillingWhatTheyRequire()
        {
            var source = new Connection { Name = "Linux server", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "https://linux.example" };
            // A new entry made from the template must fill custom field 1 with one uppercase
            // letter followed by a digit.
            source.Template.MandatoryProperties = new[] { new MandatoryPropertyEntity { Property = MandatoryProperty.CustomField1, Pattern = "^[A-Z][0-9]$" } };
            source.MetaInformation.CustomField1Title = "Rack";
            source.MetaInformation.CustomField1Value = "A1";
            this.added.Add(source);
            DataSourceService.DataSource.SaveConnection(source);
            this.program.Run(() =>
            {
                UIManager.FrmMain.RefreshView(true);
                UIManager.FrmMain.SelectConnection(source.ID);
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    var page = Ui.Field<Gtk.Stack>(editor, "stack").Children.OfType<ConnectionTemplateSettingsView>().Single();
                    // The template folder set on this page must appear in
                    // TemplateManager.TemplateFolders below.
                    Ui.Field<Gtk.ComboBox>(page, "cbTemplateFolder").Entry.Text = "Servers";
                    Ui.Button(editor, "OK").Click();
                });
                MenuItem("Save as template").Activate();
            });

            var template = DataSourceService.DataSource.GetConnections().Single(c => c.IsTemplate && c.Name == "Linux server");
            this.added.Add(template);
            // Exactly one "Linux server" row appears in the tree, the source entry, even though
            // the template has the same name.
            Assert.Single(this.TreeNames(), "Linux server");
            var local = new Connection { Name = "Local web", ConnectionType = ConnectionType.WebBrowser };
            local.Template.Folder = "Mine";
            // With KeepTemplateNameOnUse set, an entry made from this local template keeps the
            // template's name.
            local.Template.KeepTemplateNameOnUse = true;
            TemplateService.SaveLocalTemplate(local);
            Assert.Equal("Local web", TemplateManager.CreateFromTemplate(local.ID.ToString()).Name);
            // An unknown template id yields null when the second argument is false.
            Assert.Null(TemplateManager.CreateFromTemplate(Guid.NewGuid().ToString(), false));
            Assert.Contains("Servers", TemplateManager.TemplateFolders);
            Assert.Contains("Mine", TemplateManager.TemplateFolders);

            // The user picks the template; the entry made from it must fill the field it requires.
            var refused = this.program.Run(() =>
            {
                var messages = 0;
                Ui.WhenShown<Gtk.Dialog>(pick =>
                {
                    // Picks the index of the saved template among templates with UseInAdd, which
                    // is taken as the combo's order.
                    pick.ContentArea.Children.OfType<Gtk.ComboBoxText>().Single().Active = Array.FindIndex(TemplateService.Templates.Where(t => t.Template.UseInAdd).ToArray(), t => t.ID == template.ID);
                    pick.Respond(Gtk.ResponseType.Ok);
                }, dialog => dialog.Title == "Template");
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    // The name starts empty, because this template does not keep its name on use.
                    Assert.Equal(string.Empty, Ui.Field<Gtk.Entry>(editor, "txtName").Text);
                    Ui.Field<Gtk.Entry>(editor, "txtName").Text = "web02";
                    var fields = Ui.Field<Gtk.Stack>(editor, "stack").Children.OfType<ConnectionCustomFieldsSettingsView>().Single();
                    // "rack 1" fails the pattern, so a message appears and the editor stays open.
                    // "B7" matches, so OK saves the entry.
                    foreach (var value in new[] { "rack 1", "B7" })
                    {
                        Ui.Field<Gtk.Entry>(fields, "txtCustomValue1").Text = value;
                        Ui.WhenShown<Gtk.MessageDialog>(message => { messages++; message.Respond(Gtk.ResponseType.Ok); });
                        Ui.Button(editor, "OK").Click();
                    }
                });
                MenuItem("Add from template").Activate();
                return messages;
            });

            // Exactly one message was shown, for the first value only.
            Assert.Equal(1, refused);
            var entry = DataSourceService.DataSource.GetConnections().Single(c => c.Name == "web02");
            this.added.Add(entry);
            Assert.Equal((false, "Rack", "B7"), (entry.IsTemplate, entry.MetaInformation.CustomField1Title, entry.MetaInformation.CustomField1Value));
        }

        /// <summary>
        /// Searches one level of submenus under each top-level menu and returns the first item with
        /// a matching label.
        /// </summary>
        private static Gtk.MenuItem MenuItem(string label)
            => Ui.Field<Gtk.MenuBar>(UIManager.FrmMain, "menuBar").Children.OfType<Gtk.MenuItem>()
                .SelectMany(menu => ((Gtk.Menu)menu.Submenu).Children.OfType<Gtk.MenuItem>())
                .First(item => item.Label == label);

        /// <summary>
        /// The type selection holds one box per group. The radio buttons of all groups are
        /// flattened into one sequence, in the order the boxes hold them.
        /// </summary>
        private static IEnumerable<Gtk.RadioButton> Radios(ConnectionEditorWindow editor)
            => Ui.Field<Gtk.Box>(Ui.Field<TypeDescriptorSelectionView>(editor, "typeSelection"), "boxDescriptors").Children.SelectMany(e => ((Gtk.Box)e).Children.OfType<Gtk.RadioButton>());

        private static Gtk.RadioButton Radio(ConnectionEditorWindow editor, string label) => Radios(editor).First(r => r.Label == label);

        /// <summary>
        /// Foreach walks every row of the model, children included, in tree order. Returning false
        /// continues the walk, and column 0 holds the shown name.
        /// </summary>
        private List<string> TreeNames()
        {
            return this.program.Run(() =>
            {
                var tree = Ui.Field<Gtk.TreeView>(UIManager.FrmMain, "tvEntries");
                var names = new List<string>();
                tree.Model.Foreach((model, path, iter) =>
                {
                    names.Add((string)model.GetValue(iter, 0));
                    return false;
                });
                return names;
            });
        }
    }
}
