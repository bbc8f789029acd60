namespace Client.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Client.Helpers;
    using Client.Interfaces;
    using Client.Views.Connections;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The entry editor: the name, folder and host of an entry, the picker of its type when it is
    /// new, then its pages: the page of its type (found by <see cref="EditorForTypeDescriptorAttribute"/>)
    /// and the common pages. OK saves the pages in order, stopping at the first that refuses,
    /// then saves the entry where it is kept. It hands the change one page makes to the others.
    /// </summary>
    public class ConnectionEditorWindow : BaseModalDialog, IOptionChangeDispatcher
    {
        private const string TypePageName = "type";

        [UI]
        private readonly Entry txtName = null;
        [UI]
        private readonly Entry txtFolder = null;
        [UI]
        private readonly Entry txtHost = null;
        [UI]
        private readonly Label lblHost = null;
        [UI]
        private readonly Box boxType = null;
        [UI]
        private readonly Stack stack = null;

        private readonly Connection connection;
        private readonly ConnectionEditMode editMode;
        private readonly bool isNew;
        private readonly bool saveToDataSource;
        private readonly TypeDescriptorSelectionView typeSelection;

        /// <summary>
        /// Opens the editor on the entry of <paramref name="parameters"/>. With
        /// <paramref name="saveToDataSource"/> OK also saves the entry: to the local templates
        /// for a local template, else to the current data source (a template of the vault
        /// settings, edit mode Template, is kept by the window that asked for it).
        /// </summary>
        public ConnectionEditorWindow(ConnectionEditorParameters parameters, bool saveToDataSource) : this(parameters, saveToDataSource, BuilderHelper.CreateBuilder())
        {
            // Ready only once every page is built, so no change reaches a half-built window.
            OptionChangeManager.SignalDispatcherReady(this);
        }

        private ConnectionEditorWindow(ConnectionEditorParameters parameters, bool saveToDataSource, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            OptionChangeManager.RegisterDispatcher(this, false);

            this.connection = parameters.Connection;
            this.editMode = parameters.ConnectionEditMode;
            this.saveToDataSource = saveToDataSource && this.editMode != ConnectionEditMode.Template && this.editMode != ConnectionEditMode.ViewMode;
            this.isNew = DataSourceService.DataSource?.Engine.FindConnection(this.connection.ID) == null;

            this.txtName.Text = this.connection.Name ?? string.Empty;
            this.txtFolder.Text = this.connection.Group;
            this.Title = string.IsNullOrEmpty(this.connection.Name) ? this.Title : this.connection.Name;

            this.typeSelection = new TypeDescriptorSelectionView();
            this.boxType.PackStart(this.typeSelection, true, true, 0);
            this.typeSelection.Show();
            // The type is picked for an entry being added; an entry given to edit in place keeps
            // its type.
            if (this.saveToDataSource && this.isNew && this.connection.ConnectionType != ConnectionType.Root)
            {
                this.typeSelection.TypeDescriptor = FindDescriptors(this.connection).LastOrDefault();
                this.typeSelection.LoadDescriptors(GetNewEntryDescriptors(this.connection));
                this.typeSelection.SelectedChanged = this.OnTypeChanged;
                this.typeSelection.AllowChangeType = true;

                // An entry of a type not offered takes the type picked first.
                if (this.typeSelection.CurrentTypeDescriptor != null && this.typeSelection.CurrentTypeDescriptor != this.typeSelection.TypeDescriptor)
                {
                    ApplyDescriptor(this.connection, this.typeSelection.CurrentTypeDescriptor);
                }
            }
            else
            {
                var descriptor = FindDescriptors(this.connection).LastOrDefault();
                this.typeSelection.Text = descriptor?.Name ?? this.connection.ConnectionTypeName;
                this.typeSelection.Image = descriptor?.DefaultSmallImage;
                this.typeSelection.Selected = true;
                this.typeSelection.AllowChangeType = false;
            }

            this.LoadPages();

            if (this.editMode == ConnectionEditMode.ViewMode)
            {
                this.txtName.IsEditable = this.txtFolder.IsEditable = this.txtHost.IsEditable = false;
                foreach (var page in this.stack.Children.OfType<BaseConnectionSettingsView>())
                {
                    page.SetViewOnly();
                }
            }
        }

        public bool IsReady { get; set; }

        /// <summary>
        /// The entry being edited.
        /// </summary>
        public Connection Connection => this.connection;

        /// <summary>
        /// The types a new entry can be given: those of its kind (the session types and folders,
        /// or the kinds of data entry, document, credential or session tool), or every one of them
        /// for an entry of no known type yet.
        /// </summary>
        public static IConnectionTypeDescriptor[] GetNewEntryDescriptors(Connection connection)
        {
            var families = new[] { ConnectionType.DataEntry, ConnectionType.Document, ConnectionType.Credential, ConnectionType.Root, ConnectionType.EntryTemplate, ConnectionType.SessionTool };
            var sessions = ConnectionTypeService.AvailableDescriptors.Where(d => !families.Contains(d.ConnectionType)).Cast<IConnectionTypeDescriptor>();
            return (ConnectionTypeService.Find(connection) == null
                ? sessions.Concat(DataEntryConnectionTypeService.Descriptors).Concat(DocumentTypeService.Descriptors).Concat(CredentialTypeManager.Descriptors).Concat(SessionToolTypeManager.Descriptors)
                : connection.ConnectionType switch
                {
                    ConnectionType.DataEntry => DataEntryConnectionTypeService.Descriptors,
                    ConnectionType.Document => DocumentTypeService.Descriptors,
                    ConnectionType.Credential => CredentialTypeManager.Descriptors,
                    ConnectionType.SessionTool => SessionToolTypeManager.Descriptors,
                    _ => sessions,
                }).ToArray();
        }

        /// <summary>
        /// The descriptors the entry is of: its type, then the kinds it is of within its family
        /// (document, credential, data entry or session tool kinds; a tool's kind is its SubMode).
        /// </summary>
        public static BaseConnectionTypeDescriptor[] FindDescriptors(Connection connection)
        {
            var descriptors = new List<BaseConnectionTypeDescriptor> { ConnectionTypeService.Find(connection) };
            switch (connection.ConnectionType)
            {
                case ConnectionType.Document:
                    descriptors.Add(DocumentTypeService.Find(connection.Document.DocumentType, connection.Document.ConnectionSubType));
                    break;
                case ConnectionType.Credential:
                    descriptors.Add(CredentialTypeManager.Find(connection));
                    break;
                case ConnectionType.DataEntry:
                    descriptors.AddRange(connection.DataEntry.ConnectionTypeInfos.Select(info => DataEntryConnectionTypeService.Find(info.DataEntryConnectionType, info.SubConnectionType)));
                    break;
                case ConnectionType.SessionTool:
                    descriptors.Add(SessionToolTypeManager.Descriptors.FirstOrDefault(d => d.IsOfType((SessionToolConnectionType)connection.SubMode, connection.ConnectionSubType)));
                    break;
            }

            return descriptors.Where(d => d != null).ToArray();
        }

        /// <summary>
        /// Gives the entry the type of the descriptor: the family's kind and sub-kind with it. The
        /// entry keeps none of the data of the type it had before.
        /// </summary>
        public static void ApplyDescriptor(Connection connection, IConnectionTypeDescriptor descriptor)
        {
            connection.DataEntry = new DataEntryConnection();
            connection.Document = new DocumentConnection();
            connection.Credentials = new CredentialsConnection();
            (connection.SubMode, connection.ConnectionSubType) = (0, null);
            switch (descriptor)
            {
                case DataEntryConnectionTypeDescriptor dataEntry:
                    connection.ConnectionType = ConnectionType.DataEntry;
                    connection.DataEntry.ConnectionTypeInfos = new[] { new DataEntryConnectionTypeInfo { DataEntryConnectionType = (DataEntryConnectionType)dataEntry.TypeValue, SubConnectionType = dataEntry.SubType } };
                    break;
                case DocumentTypeDescriptor document:
                    connection.ConnectionType = ConnectionType.Document;
                    connection.Document.DocumentType = (DocumentConnectionType)document.TypeValue;
                    connection.Document.ConnectionSubType = document.SubType;
                    break;
                case CredentialResolverConnectionTypeDescriptor credential:
                    connection.ConnectionType = ConnectionType.Credential;
                    connection.Credentials.CredentialType = (CredentialResolverConnectionType)credential.TypeValue;
                    connection.Credentials.ConnectionSubType = credential.SubType;
                    break;
                case SessionToolConnectionTypeDescriptor tool:
                    connection.ConnectionType = ConnectionType.SessionTool;
                    connection.SubMode = (int)tool.ConnectionType;
                    connection.ConnectionSubType = tool.SubType;
                    break;
                case ConnectionTypeDescriptor type:
                    connection.ConnectionType = type.ConnectionType;
                    break;
            }
        }

        /// <summary>
        /// The settings pages of the descriptor's type: every page class of the program marked
        /// <see cref="EditorForTypeDescriptorAttribute"/> with the descriptor's class.
        /// </summary>
        public static Type[] FindTypePages(BaseConnectionTypeDescriptor descriptor)
            => typeof(ConnectionEditorWindow).Assembly.GetTypes()
                .Where(type => typeof(BaseConnectionSettingsView).IsAssignableFrom(type) && !type.IsAbstract)
                .Where(type => type.GetCustomAttributes<EditorForTypeDescriptorAttribute>().Any(attribute => attribute.TypeDescriptor == descriptor.GetType()))
                .ToArray();

        public override void Destroy()
        {
            base.Destroy();
            OptionChangeManager.UnregisterDispatcher(this);
        }

        public void DispatchSignal(object sender, string optionName, object option)
        {
            foreach (var child in this.stack.Children)
            {
                if (child != sender)
                {
                    (child as IOptionChangeAware)?.OptionChanged(optionName, option);
                }
            }
        }

        private bool IsTemplateMode
            => this.connection.IsTemplate || this.editMode == ConnectionEditMode.NewFromTemplate || this.editMode == ConnectionEditMode.Template || this.editMode == ConnectionEditMode.EditTemplate
               || this.editMode == ConnectionEditMode.DefaultSettings || this.editMode == ConnectionEditMode.DefinitionOnly || this.editMode == ConnectionEditMode.Local;

        private void AddPage(Widget page, string name, string title)
        {
            this.stack.AddTitled(page, name, title);
            page.Show();
        }

        /// <summary>
        /// Builds the pages for the entry as it is: the pages of its type, then the common pages
        /// that apply to it.
        /// </summary>
        private void LoadPages()
        {
            foreach (var child in this.stack.Children)
            {
                this.stack.Remove(child);
                child.Destroy();
            }

            var index = 0;
            var hasTypePage = false;
            foreach (var descriptor in FindDescriptors(this.connection))
            {
                foreach (var pageType in FindTypePages(descriptor))
                {
                    this.AddPage((Widget)Activator.CreateInstance(pageType, this.connection), TypePageName + index++, descriptor.Name);
                    hasTypePage = true;
                }
            }

            // A private-key entry edits its key there, as the page of its type.
            if (PrivateKeyManager.SupportPrivateKey(this.connection))
            {
                this.AddPage(new ConnectionPrivateKeySettingsView(this.connection), "privateKey", UIResources.lblPrivateKey);
                hasTypePage |= this.connection.ConnectionType == ConnectionType.PrivateKey;
            }

            var isRoot = this.connection.ConnectionType == ConnectionType.Root;
            var isFolder = ConnectionDefinitionManager.IsGroupType(this.connection);
            if (!isRoot)
            {
                this.AddPage(new ConnectionAdvancedSettingsView(this.connection), "advanced", UIResources.gbAdvanced);
                this.AddPage(new ConnectionCustomFieldsSettingsView(this.connection), "customFields", UIResources.lblCustomFields);
            }

            this.AddPage(new ConnectionSecuritySettingsView(this.connection), "security", UIResources.gbSecuritySettings);
            if (ConnectionManager.DataSource?.IsSecuritySupported == true)
            {
                this.AddPage(new ConnectionPermissionsSettingsView(this.connection, this.isNew), "permissions", UIResources.lblPermissions);
            }

            if (!isRoot && !isFolder)
            {
                this.AddPage(new ConnectionOTPSettingsView(this.connection), "otp", UIResources.lblOneTimePassword);
                this.AddPage(new ConnectionDataEntryLogSettingsView(this.connection), "log", UIResources.lblActivityLog);
            }

            if (ConnectionDefinitionManager.IsSessionType(this.connection))
            {
                this.AddPage(new ConnectionVPNSettingsView(this.connection), "vpn", UIResources.lblVPN);
            }

            if (this.IsTemplateMode)
            {
                this.AddPage(new ConnectionTemplateSettingsView(this.connection, this.editMode), "template", UIResources.gbTemplate);
            }

            if (isRoot)
            {
                if (SecurityManager.IsAdministrator)
                {
                    this.AddPage(new ConnectionRootSettingsView(this.connection), "root", UIResources.lblRoot);
                }

                this.AddPage(new ConnectionRootUserInterfaceSettingsView(this.connection), "rootUserInterface", UIResources.gbUserInterface);
            }

            // The families that keep no host of their own show none, and a type with a page of its
            // own edits its host there.
            var hasHost = !hasTypePage && !isRoot && !isFolder && !ConnectionDefinitionManager.IsDataEntryType(this.connection) && !ConnectionDefinitionManager.IsDocumentType(this.connection)
                          && !ConnectionDefinitionManager.IsCredentialType(this.connection) && !ConnectionDefinitionManager.IsContactType(this.connection);
            this.lblHost.Visible = this.txtHost.Visible = hasHost;
            this.txtHost.Text = hasHost ? ConnectionTypeService.GetHost(this.connection) ?? string.Empty : string.Empty;
        }

        private void OnTypeChanged(object descriptor, EventArgs args)
        {
            ApplyDescriptor(this.connection, (IConnectionTypeDescriptor)descriptor);
            this.IsReady = false;
            this.LoadPages();
            this.IsReady = true;
        }

        private void OnOk(object sender, EventArgs args)
        {
            if (this.editMode == ConnectionEditMode.ViewMode)
            {
                this.Respond(ResponseType.Ok);
                return;
            }

            if (string.IsNullOrWhiteSpace(this.txtName.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheNameIsRequired);
                return;
            }

            this.connection.Name = this.txtName.Text.Trim();
            this.connection.Group = this.txtFolder.Text.Trim();
            if (this.txtHost.Visible)
            {
                var descriptor = ConnectionTypeService.Find(this.connection);
                if (descriptor != null)
                {
                    descriptor.SetHost(this.connection, this.txtHost.Text.Trim());
                }
                else
                {
                    this.connection.Host = this.txtHost.Text.Trim();
                }
            }

            // Pages are saved in order; the first that refuses keeps the window open.
            foreach (var page in this.stack.Children)
            {
                if ((page as ISettingPage)?.Save() != true)
                {
                    return;
                }
            }

            if (this.saveToDataSource && !this.Store())
            {
                return;
            }

            this.Respond(ResponseType.Ok);
        }

        /// <summary>
        /// Saves the entry where it is kept, then shows the data source again. False, with the
        /// error told, when the data source refused it.
        /// </summary>
        private bool Store()
        {
            if (string.IsNullOrEmpty(this.connection.CreatedBy))
            {
                this.connection.CreatedBy = SecurityManager.CurrentLoggedUserName;
            }

            if (this.IsTemplateMode)
            {
                this.connection.IsTemplate = true;
            }

            try
            {
                if (this.editMode == ConnectionEditMode.Local || this.connection.LocalTemplate)
                {
                    TemplateService.SaveLocalTemplate(this.connection);
                    return true;
                }

                DataSourceService.DataSource.SaveConnection(this.connection);
            }
            catch (Exception exception)
            {
                UIManager.ShowErrorMessage(exception.Message);
                return false;
            }

            UIManager.FrmMain?.RefreshView(true);
            return true;
        }
    }
}
