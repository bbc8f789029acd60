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
        private readonly List<Connection> added = new List<Connection>();

        public ConnectionEditorTests(GtkProgram program) => this.program = program;

        public void Dispose()
        {
            this.added.ForEach(c => DataSourceService.DataSource.DeleteConnection(c));
            File.Delete(TemplateService.LocalTemplatesFileName);
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
        }

        [Fact]
        public void AddsAnEntryOfAChosenTypeEditsItAndDeletesIt()
        {
            var entry = new Connection { Group = "Editor" };
            this.added.Add(entry);
            var result = this.program.Run(() =>
            {
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    Radio(editor, "Web browser").Active = true;
                    Ui.Field<Gtk.Entry>(editor, "txtName").Text = "Intranet";
                    var page = Ui.Field<Gtk.Stack>(editor, "stack").Children.OfType<Client.Views.Connections.ConnectionSettings.WebBrowserConnectionSettings.WebBrowserConnectionSettingsView>().Single();
                    Ui.Field<Gtk.Entry>(page, "txtUrl").Text = "https://intranet.example";
                    Ui.Button(editor, "OK").Click();
                });
                return ActionManager.ShowConnectionEditor(new ConnectionEditorParameters { Connection = entry });
            });

            Assert.Equal(DialogResult.OK, result);
            var saved = DataSourceService.DataSource.GetConnections().Single(c => c.ID == entry.ID);
            Assert.Equal((ConnectionType.WebBrowser, "Intranet", "Editor"), (saved.ConnectionType, saved.Name, saved.Group));
            Assert.Equal("intranet.example", ConnectionTypeService.GetHost(saved));
            Assert.Contains("Intranet", this.TreeNames());

            var stored = DataSourceService.DataSource.Engine.FindConnection(entry.ID);
            this.program.Run(() =>
            {
                Ui.WhenShown<ConnectionEditorWindow>(editor =>
                {
                    Assert.False(Ui.Field<TypeDescriptorSelectionView>(editor, "typeSelection").AllowChangeType);
                    Ui.Field<Gtk.Entry>(editor, "txtName").Text = "Intranet portal";
                    Ui.Button(editor, "OK").Click();
                });
                ActionManager.ShowConnectionEditor(new ConnectionEditorParameters { Connection = stored });
            });
            Assert.Equal("Intranet portal", DataSourceService.DataSource.GetConnections().Single(c => c.ID == entry.ID).Name);
            Assert.Contains("Intranet portal", this.TreeNames());

            DataSourceService.DataSource.DeleteConnection(stored);
            this.program.Run(() => UIManager.FrmMain.RefreshView(true));
            Assert.DoesNotContain(DataSourceService.DataSource.GetConnections(), c => c.ID == entry.ID);
            Assert.DoesNotContain("Intranet portal", this.TreeNames());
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
                    Assert.DoesNotContain(Ui.Entries(Ui.Field<Gtk.Stack>(editor, "stack")), e => e.IsEditable && e.Visible);
                    Ui.Field<Gtk.Entry>(editor, "txtName").Text = "Changed";
                    Ui.Button(editor, "OK").Click();
                });
                ActionManager.ViewEntry(entry);
            });

            Assert.Equal("Notes", DataSourceService.DataSource.GetConnections().Single(c => c.ID == entry.ID).Name);
        }

        [Fact]
        public void CommonPagesLoadFromAndSaveToTheEntry()
        {
            var entry = new Connection { Name = "Server", ConnectionType = ConnectionType.WebBrowser };
            entry.MetaInformation.CustomField1Title = "Rack";
            entry.MetaInformation.CustomField1Value = "A1";
            entry.Security.TimeBasedUsageDays = TimeBasedConnectionUsageDays.TheseDays;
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
                Assert.True(Ui.Field<Gtk.Grid>(security, "gridDays").Visible);
                Ui.Field<Gtk.CheckButton>(security, "chkFriday").Active = true;

                var otp = new ConnectionOTPSettingsView(entry);
                Assert.Equal(60, Ui.Field<Gtk.SpinButton>(otp, "sbTimeStep").ValueAsInt);
                Ui.Field<Gtk.SpinButton>(otp, "sbTimeStep").Value = 45;

                var log = new ConnectionDataEntryLogSettingsView(entry);
                Assert.True(Ui.Field<Gtk.CheckButton>(log, "chkOpenCommentIsRequired").Sensitive);
                Ui.Field<Gtk.CheckButton>(log, "chkOpenCommentIsRequired").Active = true;

                var template = new ConnectionTemplateSettingsView(entry, ConnectionEditMode.EditTemplate);
                Assert.Equal("Web", Ui.Field<Gtk.ComboBox>(template, "cbTemplateFolder").Entry.Text);
                Ui.Field<Gtk.ComboBox>(template, "cbTemplateFolder").Entry.Text = "Intranet";

                var advanced = new ConnectionAdvancedSettingsView(entry);
                Assert.Equal(entry.ID.ToString(), Ui.Field<Gtk.Entry>(advanced, "txtSessionID").Text);
                Ui.Field<Gtk.ComboBox>(advanced, "cbUsernameFormat").Active = 1;

                var permissions = new ConnectionPermissionsSettingsView(entry, false);
                var editors = Ui.Field<List<PermissionsEditorView>>(permissions, "permissionEditors");
                Ui.Field<Gtk.ComboBox>(permissions, "cbSecurityRole").SetValue<SecurityRoleOverride>(value => value == SecurityRoleOverride.Active);
                Ui.Field<Gtk.ComboBox>(editors[0], "cbSecurityRoleOverride").SetValue<SecurityRoleOverride>(value => value == SecurityRoleOverride.Everyone);

                var vpn = new ConnectionVPNSettingsView(entry);
                var knocks = Ui.Field<PortKnocksView>(vpn, "portKnocksView");
                Ui.Button(knocks, "Add").Click();
                Ui.Field<Gtk.SpinButton>(knocks, "sbPort").Value = 8000;
                Ui.Button(Ui.Field<Gtk.Popover>(knocks, "popAddEdit"), "OK").Click();

                var rootPage = new ConnectionRootSettingsView(root);
                Ui.Field<Gtk.CheckButton>(rootPage, "chkAllowRTFDescription").Active = true;
                var rootInterface = new ConnectionRootUserInterfaceSettingsView(root);
                Assert.Equal("Rack", Ui.Field<Gtk.Entry>(rootInterface, "txtCustomField1").Text);
                Ui.Field<Gtk.Entry>(rootInterface, "txtCustomField2").Text = "Owner";

                Assert.All(new BaseConnectionSettingsView[] { customFields, security, otp, log, template, advanced, permissions, vpn, rootPage, rootInterface }, page => Assert.True(page.Save()));
            });

            Assert.Equal(("B2", true), (entry.MetaInformation.CustomField1Value, entry.MetaInformation.CustomField1Hidden));
            Assert.Equal((int)(Days.Monday | Days.Friday), entry.Security.SelectedDayOfWeek);
            Assert.Equal((45, "JBSWY3DPEHPK3PXP"), (entry.OTP.TimeStep, entry.OTP.Key));
            Assert.True(entry.Events.OpenCommentIsRequired);
            Assert.Equal("Intranet", entry.Template.Folder);
            Assert.Equal(ConnectionUserNameFormat.DomainBackslashUserName, entry.UserNameFormat);
            Assert.Equal(SecurityRoleOverride.Everyone, entry.Security.GetPermissions(SecurityRoleRight.General_View).Override);
            Assert.Equal(new[] { 7000, 8000 }, entry.VPN.PortKnocks.Select(k => k.Port));
            Assert.Equal((true, "Owner"), (root.Root.AllowRTF, root.Root.TreeViewCustomField2ColumnLabel));
        }

        [Fact]
        public void EntriesAreMadeFromTemplatesWhoseMandatoryFieldsMustBeFilled()
        {
            var template = new Connection { Name = "Linux server", ConnectionType = ConnectionType.WebBrowser, IsTemplate = true };
            template.Template.Folder = "Servers";
            template.Template.MandatoryProperties = new[] { new MandatoryPropertyEntity { Property = MandatoryProperty.CustomField1, Pattern = "^[A-Z][0-9]$" } };
            template.MetaInformation.CustomField1Title = "Rack";
            this.added.Add(template);
            DataSourceService.DataSource.SaveConnection(template);
            DataSourceService.DataSource.Engine.Load();
            var local = new Connection { Name = "Local web", ConnectionType = ConnectionType.WebBrowser };
            local.Template.Folder = "Mine";
            local.Template.KeepTemplateNameOnUse = true;
            TemplateService.SaveLocalTemplate(local);

            var entry = TemplateManager.CreateFromTemplate(template.ID.ToString());
            Assert.NotEqual(template.ID, entry.ID);
            Assert.Equal((false, string.Empty, "Rack"), (entry.IsTemplate, entry.Name, entry.MetaInformation.CustomField1Title));
            Assert.Equal("Local web", TemplateManager.CreateFromTemplate(local.ID.ToString()).Name);
            Assert.Null(TemplateManager.CreateFromTemplate(Guid.NewGuid().ToString(), false));
            Assert.Contains("Servers", TemplateManager.TemplateFolders);
            Assert.Contains("Mine", TemplateManager.TemplateFolders);

            var saved = this.program.Run(() =>
            {
                var page = new ConnectionCustomFieldsSettingsView(entry);
                var results = new List<bool>();
                foreach (var value in new[] { string.Empty, "rack 1", "B7" })
                {
                    Ui.Field<Gtk.Entry>(page, "txtCustomValue1").Text = value;
                    if (value != "B7")
                    {
                        Ui.WhenShown<Gtk.MessageDialog>(message => message.Respond(Gtk.ResponseType.Ok));
                    }

                    results.Add(page.Save());
                }

                return results;
            });

            Assert.Equal(new[] { false, false, true }, saved);
            Assert.Equal("B7", entry.MetaInformation.CustomField1Value);
        }

        private static Gtk.RadioButton Radio(Gtk.Widget widget, string label)
        {
            if (widget is Gtk.RadioButton radio && radio.Label == label)
            {
                return radio;
            }

            Gtk.RadioButton found = null;
            (widget as Gtk.Container)?.Forall(child => found ??= Radio(child, label));
            return found;
        }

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
