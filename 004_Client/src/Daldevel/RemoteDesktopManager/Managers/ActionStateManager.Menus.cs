namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;

    /// <summary>
    /// The cached states, the rules the states share, and the states the menus and dashboards
    /// offer beside those of the account settings and documents.
    /// </summary>
    public static partial class ActionStateManager
    {
        private static ActionState dashlaneMyAccountSettingsState;
        private static ActionState dpsMyAccountSettingsState;
        private static ActionState googleDriveMyAccountSettingsState;
        private static ActionState kasperskyMyAccountSettingsState;
        private static ActionState keeperMyAccountSettingsState;
        private static ActionState onePasswordMyAccountSettingsState;
        private static ActionState passwordStateMyAccountSettingsState;
        private static ActionState pleasantPasswordMyAccountSettingsState;
        private static ActionState pmProMyAccountSettingsState;
        private static ActionState secretServerMyAccountSettingsState;
        private static ActionState teamPassMyAccountSettingsState;
        private static ActionState daldevelPasswordHubState;
        private static ActionState exitState;
        private static ActionState viewLogState;
        private static ActionState updateDocumentState;
        private static ActionState saveDocumentAsState;
        private static ActionState viewState;
        private static ActionState viewPasswordState;
        private static ActionState changeMasterKeyState;
        private static ActionState changePasswordState;
        private static ActionState changeRepositoryState;
        private static ActionState openState;
        private static ActionState propertiesState;
        private static ActionState deleteState;
        private static ActionState saveAsTemplateState;
        private static ActionState addFolderState;
        private static ActionState addEntryState;
        private static ActionState addFromTemplateState;
        private static ActionState addSessionState;
        private static ActionState addDataEntryState;
        private static ActionState addCredentialsState;
        private static ActionState copyUsernameState;
        private static ActionState copyPasswordState;
        private static ActionState copyDomainState;
        private static ActionState navigateUrlState;
        private static ActionState preferencesState;
        private static ActionState closeSessionState;
        private static ActionState viewOTPState;
        private static ActionState copyOTPState;
        private static ActionState copyUsernamePasswordState;
        private static ActionState checkInState;
        private static ActionState checkOutState;
        private static readonly System.Collections.Generic.Dictionary<object, ActionState> customClipboardStates = new System.Collections.Generic.Dictionary<object, ActionState>();
        private static ActionState exportState;
        private static ActionState importState;
        private static ActionState runSessionToolState;
        private static ActionState addDataSourceState;
        private static ActionState editDataSourceState;
        private static ActionState dataSourceSettingsState;
        private static ActionState vaultSettingsState;
        private static ActionState securityGroupsState;

        /// <summary>
        /// The data source is signed in to, or works from its offline cache.
        /// </summary>
        private static bool IsReadyOrOffline => DataSourceManager.IsReadyOrOffline;

        /// <summary>
        /// The data source is not in its limited mode (an expired server licence).
        /// </summary>
        private static bool IsNotLimitedMode => ConnectionManager.DataSource?.IsLimitedMode != true;

        /// <summary>
        /// Actions that only read may run whenever the data source can be read, offline too.
        /// </summary>
        private static bool AllowEnabledEvenOffline => IsReadyOrOffline && IsNotLimitedMode;

        /// <summary>
        /// Actions that change the data source also need it writable.
        /// </summary>
        private static bool AllowEnabled => AllowEnabledEvenOffline && !DataSourceManager.IsReadOnly;

        /// <summary>
        /// Online every action may run; offline only when the data source's offline mode lets
        /// entries be used from the cache.
        /// </summary>
        private static bool IsActionAllowedInOfflineMode(ConnectionControlStates states)
            => !OfflineManager.IsOffline || OfflineManager.OfflineMode != OfflineMode.DisableOffline;

        /// <summary>
        /// An entry checked out by another user cannot be used until it is checked in.
        /// </summary>
        private static bool IsActionAllowedByCheckOut(ConnectionControlStates states)
            => states.Connection == null || !ConnectionStateManager.IsCheckedOut(states.Connection, false) || ConnectionStateManager.IsCheckedOut(states.Connection, true);

        /// <summary>
        /// The document may be exported: the user may run actions on it and its settings allow
        /// the export.
        /// </summary>
        private static bool CanExport(ConnectionControlStates states)
            => states.Connection != null && states.Connection.Document.AllowExport && SecurityRoleManager.CanExecute(states.Connection);

        /// <summary>
        /// A credential entry that only holds a one-time password has no password to show. None
        /// of the credential kinds of this program is such an entry.
        /// </summary>
        private static bool IsOTPCredentialConnection(ConnectionControlStates states) => false;

        /// <summary>
        /// Opens the selected entry; a folder opens its entries.
        /// </summary>
        public static ActionState OpenState => openState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection || states.IsGroupSelected,
            Enabled = (source, states) => (states.HasConnection || states.IsGroupSelected) && AllowEnabledEvenOffline && states.CurrentConnectionSupported && IsActionAllowedByCheckOut(states),
            Command = source => ActionManager.ExecuteEntry(source.CurrentConnection, OpenConnectionMode.Normal),
        };

        /// <summary>
        /// Edits the selected entry, folder or root and saves it.
        /// </summary>
        public static ActionState PropertiesState => propertiesState ??= new ActionState
        {
            Visible = (source, states) => states.CurrentConnection != null,
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline && (states.CanEdit || states.IsGroupSelected || states.IsRootSelected) && IsActionAllowedByCheckOut(states),
            Command = source => ActionManager.EditEntry(source.CurrentConnection),
        };

        /// <summary>
        /// Deletes the selected entry, or the selected folder with what it holds, once confirmed.
        /// </summary>
        public static ActionState DeleteState => deleteState ??= new ActionState
        {
            Visible = (source, states) => states.CurrentConnection != null && !states.IsRootSelected,
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline && (states.IsGroupSelected || SecurityRoleManager.HasAccess(states.Connection, SecurityRoleRight.Delete)) && IsActionAllowedByCheckOut(states),
            Command = source => ActionManager.DeleteEntry(source.CurrentConnection),
        };

        /// <summary>
        /// Saves a copy of the selected entry as a template of the data source.
        /// </summary>
        public static ActionState SaveAsTemplateState => saveAsTemplateState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection,
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline,
            Command = source => ActionManager.SaveAsTemplate(source.CurrentConnection),
        };

        public static ActionState AddFolderState => addFolderState ??= AddState(ConnectionType.Group);

        /// <summary>
        /// Adds an entry of any type, or from a template where the vault begins entries so.
        /// </summary>
        public static ActionState AddEntryState => addEntryState ??= AddState(null);

        /// <summary>
        /// Adds an entry made from a template offered when adding entries.
        /// </summary>
        public static ActionState AddFromTemplateState => addFromTemplateState ??= new ActionState
        {
            Enabled = (source, states) => AddEntryState.Enabled(source, states) && TemplateService.Templates.Any(t => t.Template.UseInAdd),
            Command = source => ActionManager.AddEntryFromTemplate(source.CurrentConnection),
        };

        public static ActionState AddSessionState => addSessionState ??= AddState(ConnectionType.WebBrowser);

        public static ActionState AddDataEntryState => addDataEntryState ??= AddState(ConnectionType.DataEntry);

        public static ActionState AddCredentialsState => addCredentialsState ??= AddState(ConnectionType.Credential);

        public static ActionState CopyUsernameState => copyUsernameState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection && !states.IsDocument && !states.IsContact,
            Enabled = (source, states) => AllowEnabledEvenOffline && states.IsSingle && IsActionAllowedByCheckOut(states),
            Command = source => ClipboardManager.SetText(CredentialTypeManager.GetProcessedCredentials(source.CurrentConnection, DataEntryConnectionType.Username).UserName),
        };

        public static ActionState CopyPasswordState => copyPasswordState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection && !states.IsDocument && !states.IsContact && states.CanCopyPassword && OptionManager.Options.CredentialCopyOption != CredentialCopyOptionMode.Nothing,
            Enabled = (source, states) => AllowEnabledEvenOffline && states.IsSingle && IsActionAllowedByCheckOut(states) && RepositoryManager.IsLocked == false,
            Command = source => ClipboardManager.SetText(CredentialTypeManager.GetProcessedCredentials(source.CurrentConnection, DataEntryConnectionType.Username).Password),
        };

        public static ActionState CopyDomainState => copyDomainState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection && !string.IsNullOrEmpty(ConnectionTypeService.GetHostDomain(states.Connection, false)),
            Enabled = (source, states) => AllowEnabledEvenOffline && states.IsSingle,
            Command = source => ClipboardManager.SetText(ConnectionTypeService.GetHostDomain(source.CurrentConnection)),
        };

        /// <summary>
        /// Opens the address of the entry in the web browser.
        /// </summary>
        public static ActionState NavigateUrlState => navigateUrlState ??= new ActionState
        {
            Visible = (source, states) => !string.IsNullOrEmpty(states.Connection?.WebBrowserUrlMain),
            Enabled = (source, states) => AllowEnabledEvenOffline && states.IsSingle,
            Command = source => TrackingManager.OpenUrl(source.CurrentConnection.WebBrowserUrlMain),
        };

        /// <summary>
        /// Opens the preferences window; OK there saves the options file.
        /// </summary>
        public static ActionState PreferencesState => preferencesState ??= new ActionState
        {
            Command = source => UIService.ShowPreferences(),
        };

        /// <summary>
        /// Opens another vault of the data source: one of its shared vaults or the user's private
        /// vault.
        /// </summary>
        public static ActionState ChangeRepositoryState => changeRepositoryState ??= new ActionState
        {
            Visible = (source, states) => SupportRepository(states),
            Enabled = (source, states) => SupportRepository(states),
            Command = source => ActionManager.ChangeRepository(),
        };

        /// <summary>
        /// Closes the sessions opened from the selected entry, or from the entries of the selected
        /// folder.
        /// </summary>
        public static ActionState CloseSessionState => closeSessionState ??= new ActionState
        {
            Visible = (source, states) => ActionManager.GetOpenedSessions(states.ConnectionWithGroup).Length > 0,
            Command = source => ActionManager.CloseSessions(source.CurrentConnection),
        };

        /// <summary>
        /// Shows the current one-time password of the entry, made from the key its one-time
        /// password settings give.
        /// </summary>
        public static ActionState ViewOTPState => viewOTPState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection && OtpHelper.FindOTP(states.Connection) != null && IsActionAllowedByCheckOut(states),
            Enabled = (source, states) => AllowEnabledEvenOffline && states.IsSingle && RepositoryManager.IsLocked == false,
            Command = source => ActionManager.ViewOTP(source.CurrentConnection),
        };

        /// <summary>
        /// Copies the current one-time password of the entry.
        /// </summary>
        public static ActionState CopyOTPState => copyOTPState ??= new ActionState
        {
            Visible = (source, states) => ViewOTPState.Visible(source, states),
            Enabled = (source, states) => ViewOTPState.Enabled(source, states),
            Command = source => ClipboardManager.SetText(OtpHelper.GetOTPCode(source.CurrentConnection)),
        };

        /// <summary>
        /// Copies the user name and the password of the entry, one line each: those of the record a
        /// credential entry names.
        /// </summary>
        public static ActionState CopyUsernamePasswordState => copyUsernamePasswordState ??= new ActionState
        {
            Visible = (source, states) => CopyPasswordState.Visible(source, states) && (states.Connection.ConnectionType == ConnectionType.Credential || !string.IsNullOrEmpty(ConnectionTypeService.GetHostUserName(states.Connection, false))),
            Enabled = (source, states) => CopyPasswordState.Enabled(source, states),
            Command = source =>
            {
                var credentials = CredentialTypeManager.GetProcessedCredentials(source.CurrentConnection, DataEntryConnectionType.Username);
                ClipboardManager.SetText(credentials.UserName + System.Environment.NewLine + credentials.Password);
            },
        };

        /// <summary>
        /// Checks the entry in: the user's own check-out, or another user's where the data source
        /// lets it be overridden.
        /// </summary>
        public static ActionState CheckInState => checkInState ??= new ActionState
        {
            Visible = (source, states) => SupportCheckOut(states) && (ConnectionStateManager.IsCheckedOut(states.Connection, true)
                || (ConnectionManager.DataSource.State.IsSupportedCheckInOverride && ConnectionStateManager.IsCheckedOut(states.Connection, false))),
            Command = source => ActionManager.CheckIn(source.CurrentConnection),
        };

        /// <summary>
        /// Checks the entry out, unless its check-out mode (or the root's) disables it or it is
        /// checked out already.
        /// </summary>
        public static ActionState CheckOutState => checkOutState ??= new ActionState
        {
            Visible = (source, states) => SupportCheckOut(states) && !ConnectionStateManager.IsNotSupportedCheckOut(states.Connection) && !ConnectionStateManager.IsCheckedOut(states.Connection, false),
            Command = source => ActionManager.CheckOut(source.CurrentConnection),
        };

        /// <summary>
        /// Copies a value of a data entry of the kind, with its audit: shown on the entries of that
        /// kind, enabled when the entry has the value.
        /// </summary>
        public static ActionState GetCustomClipboardState(DataEntryConnectionTypeDescriptor descriptor, ConnectionCustomAction action)
            => customClipboardStates.TryGetValue(action, out var state) ? state : customClipboardStates[action] = new ActionState
            {
                Visible = (source, states) => states.IsDataEntry && states.Connection.DataEntry.Find(descriptor.ConnectionType, descriptor.SubType) != null,
                Enabled = (source, states) => AllowEnabledEvenOffline && IsActionAllowedByCheckOut(states) && action.IsEnabled(states.Connection),
                Command = source => action.Execute(source.CurrentConnection),
            };

        /// <summary>
        /// Copies the value a credential kind copies at <paramref name="index"/> (the key of an API
        /// key entry), with its audit.
        /// </summary>
        public static ActionState GetCustomClipboardState(CredentialResolverConnectionTypeDescriptor descriptor, int index)
            => customClipboardStates.TryGetValue((descriptor, index), out var state) ? state : customClipboardStates[(descriptor, index)] = new ActionState
            {
                Visible = (source, states) => states.HasConnection && states.Connection.ConnectionType == ConnectionType.Credential && CredentialTypeManager.Find(states.Connection) == descriptor,
                Enabled = (source, states) => AllowEnabledEvenOffline && IsActionAllowedByCheckOut(states) && (states.CanCopyPassword || !descriptor.GetCustomClipboardIsPassword(states.Connection, index)),
                Command = source =>
                {
                    // A hub keeps the key encrypted until it is used.
                    ConnectionManager.DataSource?.ResolveSensitives(source.CurrentConnection);
                    descriptor.ExecuteCustomClipboard(source.CurrentConnection, index);
                },
            };

        /// <summary>
        /// Exports the selected entries, or all of them, to an .rdm file.
        /// </summary>
        public static ActionState ExportState => exportState ??= new ActionState
        {
            Enabled = (source, states) => AllowEnabledEvenOffline && ConnectionManager.DataSource != null,
            Command = source => ActionManager.ExportEntries(source),
        };

        /// <summary>
        /// Adds to the data source the entries of an .rdm or .rdp file the user keeps.
        /// </summary>
        public static ActionState ImportState => importState ??= new ActionState
        {
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline && ConnectionManager.DataSource != null,
            Command = source => ActionManager.ImportEntries(),
        };

        /// <summary>
        /// Runs a session tool of the data source on the selected session entry.
        /// </summary>
        public static ActionState RunSessionToolState => runSessionToolState ??= new ActionState
        {
            Visible = (source, states) => ConnectionDefinitionManager.IsSessionType(states.Connection),
            Enabled = (source, states) => AllowEnabledEvenOffline && states.CurrentConnectionSupported && IsActionAllowedByCheckOut(states)
                                          && ConnectionManager.DataSource.Engine.Connections.Any(c => ConnectionDefinitionManager.IsSessionToolType(c, false)),
            Command = source => ActionManager.RunSessionTool(source.CurrentConnection),
        };

        /// <summary>
        /// Adds a data source of the kind the user picks.
        /// </summary>
        public static ActionState AddDataSourceState => addDataSourceState ??= new ActionState
        {
            Command = source => ActionManager.AddDataSource(),
        };

        /// <summary>
        /// Edits the current data source.
        /// </summary>
        public static ActionState EditDataSourceState => editDataSourceState ??= new ActionState
        {
            Enabled = (source, states) => ConnectionManager.DataSource != null,
            Command = source => ActionManager.EditDataSource(),
        };

        /// <summary>
        /// Opens the settings of the current data source, for its administrators.
        /// </summary>
        public static ActionState DataSourceSettingsState => dataSourceSettingsState ??= new ActionState
        {
            Visible = (source, states) => SecurityManager.IsAdministrator,
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline,
            Command = source => ActionManager.ShowDataSourceSettings(),
        };

        /// <summary>
        /// Opens the settings of the current data source at its vault settings, where it has them.
        /// </summary>
        public static ActionState VaultSettingsState => vaultSettingsState ??= new ActionState
        {
            Visible = (source, states) => SecurityManager.IsAdministrator && ConnectionManager.DataSource is { } dataSource && (dataSource.IsSystemSettingsPermissionsSupported || dataSource.IsRootTemplatesSupported),
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline,
            Command = source => ActionManager.ShowDataSourceSettings(DataSourceSettingsSections.VAULT_SETTINGS),
        };

        /// <summary>
        /// Opens the security groups of the current data source.
        /// </summary>
        public static ActionState SecurityGroupsState => securityGroupsState ??= new ActionState
        {
            Visible = (source, states) => SupportSecurityGroup(states),
            Enabled = (source, states) => SecurityManager.IsAdministrator,
            Command = source => ActionManager.ShowSecurityGroups(),
        };

        /// <summary>
        /// Adds an entry of the kind to the selected folder.
        /// </summary>
        private static ActionState AddState(ConnectionType? connectionType) => new ActionState
        {
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline && ConnectionManager.DataSource != null,
            Command = source => ActionManager.AddEntry(source.CurrentConnection, connectionType),
        };
    }
}
