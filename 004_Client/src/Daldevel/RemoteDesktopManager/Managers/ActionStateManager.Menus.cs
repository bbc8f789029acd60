namespace Daldevel.RemoteDesktopManager.Managers
{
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
        private static ActionState openState;
        private static ActionState propertiesState;
        private static ActionState addFolderState;
        private static ActionState addSessionState;
        private static ActionState addDataEntryState;
        private static ActionState addCredentialsState;
        private static ActionState copyUsernameState;
        private static ActionState copyPasswordState;
        private static ActionState copyDomainState;
        private static ActionState navigateUrlState;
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
        /// Opens the selected entry.
        /// </summary>
        public static ActionState OpenState => openState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection,
            Enabled = (source, states) => states.HasConnection && AllowEnabledEvenOffline && states.CurrentConnectionSupported && IsActionAllowedByCheckOut(states),
            Command = source => ActionManager.ExecuteEntry(source.CurrentConnection, OpenConnectionMode.Normal),
        };

        /// <summary>
        /// Edits the selected entry or folder and saves it.
        /// </summary>
        public static ActionState PropertiesState => propertiesState ??= new ActionState
        {
            Visible = (source, states) => states.CurrentConnection != null && !states.IsRootSelected,
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline && (states.CanEdit || states.IsGroupSelected) && IsActionAllowedByCheckOut(states),
            Command = source => ActionManager.EditEntry(source.CurrentConnection),
        };

        public static ActionState AddFolderState => addFolderState ??= AddState(ConnectionType.Group);

        public static ActionState AddSessionState => addSessionState ??= AddState(ConnectionType.WebBrowser);

        public static ActionState AddDataEntryState => addDataEntryState ??= AddState(ConnectionType.DataEntry);

        public static ActionState AddCredentialsState => addCredentialsState ??= AddState(ConnectionType.Credential);

        public static ActionState CopyUsernameState => copyUsernameState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection && !states.IsDocument && !states.IsContact,
            Enabled = (source, states) => AllowEnabledEvenOffline && states.IsSingle && IsActionAllowedByCheckOut(states),
            Command = source => ClipboardManager.SetText(ConnectionTypeService.GetHostUserName(source.CurrentConnection)),
        };

        public static ActionState CopyPasswordState => copyPasswordState ??= new ActionState
        {
            Visible = (source, states) => states.HasConnection && !states.IsDocument && !states.IsContact && states.CanCopyPassword && OptionManager.Options.CredentialCopyOption != CredentialCopyOptionMode.Nothing,
            Enabled = (source, states) => AllowEnabledEvenOffline && states.IsSingle && IsActionAllowedByCheckOut(states) && RepositoryManager.IsLocked == false,
            Command = source => ClipboardManager.SetText(ConnectionTypeService.GetHostPassword(source.CurrentConnection)),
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
        private static ActionState AddState(ConnectionType connectionType) => new ActionState
        {
            Enabled = (source, states) => AllowEnabled && !OfflineManager.IsOffline && ConnectionManager.DataSource != null,
            Command = source => ActionManager.AddEntry(source.CurrentConnection, connectionType),
        };
    }
}
