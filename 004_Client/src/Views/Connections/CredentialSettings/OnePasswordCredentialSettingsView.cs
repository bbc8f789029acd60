/*
 * Lets the user edit the 1Password credential settings of a Connection in a GTK view. The
 * constructor binds the builder widgets and wraps the password entries. It then calls LoadSettings
 * to copy connection.Credentials into the widgets, and SetControlStates to derive visibility and
 * sensitivity from them. Every toggle and combo handler re-runs SetControlStates, so the layout
 * always follows the current widget values. OnBrowseVaults logs in with the entered or
 * account-level credentials and fills the entry name, account id and vault id. Save checks the
 * Web-mode input and writes it back to connection.Credentials, clearing the fields of modes not in
 * use.
 */
namespace Client.Views.Connections.CredentialSettings {
    using Daldevel.RemoteDesktopManager.Business;
    using Client.Helpers;
    using Client.Views.Controls;
    using Gtk;
    using PasswordManagerAccess.OnePassword;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Properties;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    [EditorForTypeDescriptor(typeof(OnePasswordCredentialResolverConnectionTypeDescriptor))]
    public class OnePasswordCredentialSettingsView : BaseConnectionSettingsView {
        /// <summary>
        /// Index of the ListStore column holding the enum value; CurrentMode, CurrentHostMode and
        /// CurrentRegion all cast this column of the active row.
        /// </summary>
        const int COMBOBOX_COLUMN_VALUE = 1;
        [Builder.Object] private readonly Label lblFeatureNotSupported;
        [Builder.Object] private readonly ComboBox cbMode;
        [Builder.Object] private readonly ListStore storeMode;
        [Builder.Object] private readonly Frame frameWeb;
        [Builder.Object] private readonly Grid grid;
        [Builder.Object] private readonly Label lblRegion;
        [Builder.Object] private readonly Label lblUrl;
        [Builder.Object] private readonly Label lblUserName;
        [Builder.Object] private readonly Label lblWebPassword;
        [Builder.Object] private readonly Label lblSecretKey;
        [Builder.Object] private readonly Label lblWebTitle;
        [Builder.Object] private readonly Label lblWebUuid;
        [Builder.Object] private readonly ComboBox cbHostMode;
        [Builder.Object] private readonly ComboBox cbRegion;
        [Builder.Object] private readonly ListStore storeHostMode;
        [Builder.Object] private readonly ListStore storeRegion;
        [Builder.Object] private readonly Entry txtUrl;
        [Builder.Object] private readonly Entry txtWebUsername;
        [Builder.Object] private readonly Entry txtWebTitle;
        [Builder.Object] private readonly Entry txtWebUuid;
        [Builder.Object] private readonly Entry txtDomainSearchField;
        [Builder.Object] private readonly CheckButton chkUseMyAccountSettings;
        [Builder.Object] private readonly CheckButton chkAlwaysAskWebPassword;
        [Builder.Object] private readonly CheckButton chkWebAlwaysPromptWithList;
        /// <summary>
        /// Not bound through Builder.Object; the constructor builds it by wrapping the raw builder
        /// object, as it does for the three fields below.
        /// </summary>
        private readonly Button butWebPasswordVisibility;
        [Builder.Object] private readonly Button butWebTitle;
        [Builder.Object] private readonly Button butWebCheck;
        [Builder.Object] private readonly SizeGroup sgRegion;
        [Builder.Object] private readonly SizeGroup sgUrl;
        [Builder.Object] private readonly SizeGroup sgPassword;
        [Builder.Object] private readonly SizeGroup sgAccountSettings;
        [Builder.Object] private readonly SizeGroup sgIntegrated;
        [Builder.Object] private readonly SizeGroup sgWeb;
        private readonly PasswordEntry txtWebPassword;
        private readonly PasswordEntry txtWebSecretKey;
        private readonly PasswordVisibilityButton butKeyVisibility;
        [Builder.Object] private readonly Frame frameIntegrated;
        [Builder.Object] private readonly Entry txtOnePasswordDatabase;
        [Builder.Object] private readonly Entry txtTitleIntegrated;
        [Builder.Object] private readonly Button butTitleIntegrated;
        /// <summary>
        /// The connection whose Credentials LoadSettings reads and Save overwrites; it is also
        /// handed to both password entries as TouchConnection.
        /// </summary>
        private readonly Connection connection;
        /// <summary>
        /// Has no widget of its own: it is filled from the stored credentials or by the vault
        /// browser, and Save requires it unless "always prompt with list" is checked.
        /// </summary>
        private string WebAccountId { get; set; }
        /// <summary>
        /// Vault picked in OnBrowseVaults; like WebAccountId it is only persisted when "always
        /// prompt with list" is off.
        /// </summary>
        private string selectedVaultID = string.Empty;
        /// <summary>
        /// With no active row the mode reads as Integrated, so SetControlStates shows the
        /// not-supported label and Save clears the database, password, name and uuid fields.
        /// </summary>
        private OnePasswordModeType CurrentMode {
            get {
                if (cbMode.GetActiveIter(out TreeIter iter)) {
                    return (OnePasswordModeType)storeMode.GetValue(iter, COMBOBOX_COLUMN_VALUE);
                }
                
                return OnePasswordModeType.Integrated;
            }
        }
        /// <summary>
        /// With no active row this reads as Auto, so Save stores the region and empties the custom
        /// URL.
        /// </summary>
        private OnePasswordWebHostMode CurrentHostMode {
            get {
                if (cbHostMode.GetActiveIter(out TreeIter iter)) {
                    return (OnePasswordWebHostMode)storeHostMode.GetValue(iter, COMBOBOX_COLUMN_VALUE);
                }
                
                return OnePasswordWebHostMode.Auto;
            }
        }
        /// <summary>
        /// Falls back to US when no region row is active; Save then stores US for Auto host mode.
        /// </summary>
        private OnePasswordWebEndpoint CurrentRegion {
            get {
                if (cbRegion.GetActiveIter(out TreeIter iter)) {
                    return (OnePasswordWebEndpoint)storeRegion.GetValue(iter, COMBOBOX_COLUMN_VALUE);
                }

                return OnePasswordWebEndpoint.US;
            }
        }
        /// <summary>
        /// Each view gets its own fresh builder, so the widgets are not shared between instances.
        /// </summary>
        public OnePasswordCredentialSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder()) { }
        /// <summary>
        /// Autoconnect must run before any builder-bound field is touched. LoadSettings must
        /// precede SetControlStates, because the states are computed from the loaded checkboxes and
        /// combo selections.
        /// </summary>
        private OnePasswordCredentialSettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget")) {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            
            this.connection = connection;
            
            this.butWebPasswordVisibility = new PasswordVisibilityButton(builder.GetRawOwnedObject("butWebPasswordVisibility"));
            this.butKeyVisibility = new PasswordVisibilityButton(builder.GetRawOwnedObject("butKeyVisibility"));
            // Each PasswordEntry is paired with the entry widget and a visibility button from the
            // same builder; the secret key gets the butKeyVisibility wrapper.
            this.txtWebPassword = new PasswordEntry(builder.GetRawOwnedObject("txtWebPassword"), (builder.GetObject("butWebPasswordVisibility") as Button)) { TouchConnection = this.connection };
            this.txtWebSecretKey = new PasswordEntry(builder.GetRawOwnedObject("txtWebSecretKey"), this.butKeyVisibility) { TouchConnection = this.connection };

            // The secret-key reveal button is kept only for administrators or private connections.
            // Otherwise it is removed from the grid, and SetControlStates never adds it back.
            if (SecurityManager.IsAdministrator || this.connection.IsPrivate) {
                this.butKeyVisibility.Visible = true;
            } else {
                this.grid.Remove(this.butKeyVisibility);
            }
            LoadSettings();
            SetControlStates();
        }
        /// <summary>
        /// Returns true without writing anything when the credential type is not 1Password, so no
        /// 1Password validation blocks other credential types. A false return follows an error
        /// message and tells the caller to keep the dialog open.
        /// </summary>
        public override bool Save() {
            if (connection.Credentials.CredentialType != Daldevel.RemoteDesktopManager.Business.CredentialResolverConnectionType.OnePassword) {
                return true;
            }

            OnePasswordModeType mode = CurrentMode;
            connection.Credentials.OnePasswordMode = mode;
            switch (mode) {
                case OnePasswordModeType.Integrated:
                    connection.Credentials.OnePasswordDatabase = string.Empty;
                    connection.Credentials.OnePasswordDatabasePassword = string.Empty;
                    connection.Credentials.OnePasswordName = string.Empty;
                    connection.Credentials.OnePasswordUuid = string.Empty;
                    break;
                // Local mode keeps the 1Password fields and only resets the LastPass-related
                // fields to their defaults (port 9999, default browser).
                case OnePasswordModeType.Local:
                    connection.Credentials.LastPassName = string.Empty;
                    connection.Credentials.WebFillerPort = 9999;
                    connection.Credentials.WebBrowserApplication = WebBrowserApplication.Default;
                    break;
                case OnePasswordModeType.Web:
                    OnePasswordWebHostMode hostMode = this.CurrentHostMode;
                    // A custom host URL must pass the URL validator, which shows its own message,
                    // before any other Web check runs.
                    if (hostMode == OnePasswordWebHostMode.CustomUrl && !ValidationHelper.IsValidWebUrlWithMessage(this.txtUrl.Text, false)) {
                        return false;
                    }

                    // The username, password and secret key checks are all skipped when account
                    // settings are used, because those values then come from the user's account.
                    // For example, with that box checked, blank username, password and key still
                    // pass, but WebAccountId is still required unless prompt-with-list is on.
                    if (string.IsNullOrEmpty(this.txtWebUsername.Text) && this.chkUseMyAccountSettings.Active == false) {
                        UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired);
                        return false;
                    }
                    // The password is also optional when it is asked for at each use.
                    if (string.IsNullOrEmpty(this.txtWebPassword.Password) && this.chkAlwaysAskWebPassword.Active == false && this.chkUseMyAccountSettings.Active == false) {
                        UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                        return false;
                    }
                    if (string.IsNullOrEmpty(this.txtWebSecretKey.Password) && this.chkUseMyAccountSettings.Active == false) {
                        UIManager.ShowErrorMessage(MsgResources.TheSecretKeyIsRequired);
                        return false;
                    }
                    if (string.IsNullOrEmpty(this.WebAccountId) && this.chkWebAlwaysPromptWithList.Active == false) {
                        UIManager.ShowErrorMessage(MsgResources.RequiredOnePasswordEntryName);
                        return false;
                    }
                    
                    connection.Credentials.OnePasswordWebHostMode = hostMode;
                    switch (hostMode) {
                        case OnePasswordWebHostMode.Auto:
                            // Reset custom host fields
                            connection.Credentials.OnePasswordWebEndpoint = this.CurrentRegion;
                            connection.Credentials.OnePasswordWebUrl = string.Empty;
                            break;
                        case OnePasswordWebHostMode.CustomUrl:
                            // Templates and default-settings mode may leave the custom URL empty;
                            // every other context requires it.
                            if (!this.IsTemplateOrDefaultSettingsMode && string.IsNullOrEmpty(this.txtUrl.Text)) {
                                UIManager.ShowErrorMessage(MsgResources.TheUrlIsRequired);
                                return false;
                            }
                            // Reset Region to US
                            connection.Credentials.OnePasswordWebEndpoint = OnePasswordWebEndpoint.US;
                            connection.Credentials.OnePasswordWebUrl = this.txtUrl.Text;
                            break;
                    }

                    // With account settings the connection stores no username, key or password of
                    // its own.
                    if (chkUseMyAccountSettings.Active == true) {
                        connection.Credentials.OnePasswordUsername = string.Empty;
                        connection.Credentials.OnePasswordSecretKey = string.Empty;
                        connection.Credentials.OnePasswordDatabasePassword = string.Empty;
                    } else {
                        connection.Credentials.OnePasswordUsername = this.txtWebUsername.Text;
                        connection.Credentials.OnePasswordSecretKey = this.txtWebSecretKey.Password;
                        // "Always ask" stores an empty password even if the entry still holds
                        // text.
                        connection.Credentials.OnePasswordDatabasePassword = this.chkAlwaysAskWebPassword.Active ? string.Empty : this.txtWebPassword.Password;
                    }
                    connection.Credentials.OnePasswordAlwaysPromptForPassword = this.chkAlwaysAskWebPassword.Active;

                    connection.Credentials.PromptForCredential = this.chkWebAlwaysPromptWithList.Active;
                    // Prompting with a list clears the fixed entry name, account id and vault id,
                    // so the entry is chosen at each use.
                    connection.Credentials.OnePasswordAccountName = this.chkWebAlwaysPromptWithList.Active ? string.Empty : this.txtWebTitle.Text;
                    connection.Credentials.OnePasswordAccountId = this.chkWebAlwaysPromptWithList.Active ? string.Empty : this.WebAccountId;
                    connection.Credentials.OnePasswordVaultID = this.chkWebAlwaysPromptWithList.Active ? string.Empty : this.selectedVaultID;
                    // A blank UUID field gets a newly generated value, so after a Web save the
                    // stored UUID is never blank.
                    connection.Credentials.OnePasswordUuid = string.IsNullOrWhiteSpace(this.txtWebUuid.Text) ? Client.GenerateRandomUuid() : this.txtWebUuid.Text;
                    // Stored as true only when the box is checked, still sensitive
                    // (SetControlStates disables it in view mode) and not disabled by policy. For
                    // example, in view mode a checked box is insensitive, so false is saved.
                    connection.Credentials.OnePasswordUseMyAccountSettings = this.chkUseMyAccountSettings.Active && this.chkUseMyAccountSettings.Sensitive && PolicyManager.Policy.DisableMyAccountSettings == false;

                    // Reset LastPass fields
                    connection.Credentials.LastPassName = string.Empty;
                    connection.Credentials.WebFillerPort = 9999;
                    connection.Credentials.WebBrowserApplication = WebBrowserApplication.Default;

                    connection.Credentials.OnePasswordWebDomainField = this.txtDomainSearchField.Text;
                    
                    break;
            }

            return true;
        }
        /// <summary>
        /// Each combo is filled with localized enum values, and the one matching the stored value
        /// becomes active; the Current* getters read these selections back.
        /// </summary>
        private void LoadSettings() {
            EnumHelper.PopulateLocalized<OnePasswordModeType>(this.cbMode, x => x == connection.Credentials.OnePasswordMode);
            EnumHelper.PopulateLocalized<OnePasswordWebHostMode>(this.cbHostMode, x => x == connection.Credentials.OnePasswordWebHostMode);
            EnumHelper.PopulateLocalized<OnePasswordWebEndpoint>(this.cbRegion, x => x == connection.Credentials.OnePasswordWebEndpoint);
            this.txtUrl.Text = connection.Credentials.OnePasswordWebUrl;
            this.txtWebUsername.Text = connection.Credentials.OnePasswordUsername;
            this.txtWebPassword.Password = connection.Credentials.OnePasswordDatabasePassword;
            this.chkAlwaysAskWebPassword.Active = connection.Credentials.OnePasswordAlwaysPromptForPassword;
            this.chkWebAlwaysPromptWithList.Active = connection.Credentials.PromptForCredential;
            // Forced off when policy disables account settings, matching the policy check in Save.
            this.chkUseMyAccountSettings.Active = connection.Credentials.OnePasswordUseMyAccountSettings && PolicyManager.Policy.DisableMyAccountSettings == false;
            this.txtWebTitle.Text = connection.Credentials.OnePasswordAccountName;
            this.WebAccountId = connection.Credentials.OnePasswordAccountId;
            this.selectedVaultID = connection.Credentials.OnePasswordVaultID;
            this.txtWebSecretKey.Password = connection.Credentials.OnePasswordSecretKey;
            this.txtWebUuid.Text = connection.Credentials.OnePasswordUuid;
            txtDomainSearchField.Text = connection.Credentials.OnePasswordWebDomainField;
        }
        /// <summary>
        /// Recomputes every visibility and sensitivity from the current widget values only, so it
        /// can be called after any change, in any order. Integrated and Local both show only the
        /// not-supported label; only Web shows a frame, and frameIntegrated is never made visible.
        /// </summary>
        private void SetControlStates() {
            switch (this.CurrentMode) {
                case OnePasswordModeType.Integrated:
                    this.lblFeatureNotSupported.Visible = true;
                    this.frameIntegrated.Visible = false;
                    this.frameWeb.Visible = false;
                    break;
                case OnePasswordModeType.Local:
                    this.lblFeatureNotSupported.Visible = true;
                    this.frameIntegrated.Visible = false;
                    this.frameWeb.Visible = false;
                    break;
                case OnePasswordModeType.Web:
                    this.lblFeatureNotSupported.Visible = false;
                    this.frameIntegrated.Visible = false;
                    this.frameWeb.Visible = true;
                    break;
                default:
                    break;
            }

            // The UUID field, its label and the check button are shown only on a development
            // computer.
            this.butWebCheck.Visible = this.txtWebUuid.Visible = this.lblWebUuid.Visible = SystemService.IsDevelopmentComputer;
            this.chkUseMyAccountSettings.Visible = PolicyManager.Policy.DisableMyAccountSettings == false;
            this.chkUseMyAccountSettings.Sensitive = IsViewMode == false;
            // The password entry is enabled only outside view mode, when the password is neither
            // asked at each use nor taken from account settings. For example, with "always ask"
            // checked it is disabled even in edit mode.
            this.txtWebPassword.Sensitive = IsViewMode == false && this.chkAlwaysAskWebPassword.Active == false && this.chkUseMyAccountSettings.Active == false;
            this.txtWebUsername.Sensitive = IsViewMode == false && this.chkUseMyAccountSettings.Active == false;
            this.chkAlwaysAskWebPassword.Sensitive = IsViewMode == false && this.chkUseMyAccountSettings.Active == false;
            // This line ignores view mode, but in view mode frameWeb is made insensitive further
            // down, and GTK then disables its children too.
            this.txtWebSecretKey.Sensitive = this.chkUseMyAccountSettings.Active == false;
            
            // Labels mirror the sensitivity of the control they describe.
            this.lblWebPassword.Sensitive = this.txtWebPassword.Sensitive;
            this.lblUserName.Sensitive = this.txtWebUsername.Sensitive;
            this.lblSecretKey.Sensitive = this.txtWebSecretKey.Sensitive;
            this.cbMode.Sensitive = this.IsViewMode == false;
            this.frameIntegrated.Sensitive = this.IsViewMode == false;
            this.frameWeb.Sensitive = this.IsViewMode == false;
            this.butWebPasswordVisibility.Sensitive = this.chkAlwaysAskWebPassword.Active == false;
            this.butWebCheck.Sensitive = this.chkWebAlwaysPromptWithList.Active == false;
            this.butWebTitle.Sensitive = this.chkWebAlwaysPromptWithList.Active == false;
            this.lblWebTitle.Sensitive = this.butWebTitle.Sensitive;
            this.lblWebUuid.Sensitive = this.butWebCheck.Sensitive;
            // The host mode decides which row shows: the URL for CustomUrl, the region for Auto.
            OnePasswordWebHostMode host = this.CurrentHostMode;
            this.lblUrl.Visible = host == OnePasswordWebHostMode.CustomUrl;
            this.txtUrl.Visible = host == OnePasswordWebHostMode.CustomUrl;
            this.lblRegion.Visible = host == OnePasswordWebHostMode.Auto;
            this.cbRegion.Visible = host == OnePasswordWebHostMode.Auto;
        }

        #region Event handlers
        /// <summary>
        /// These handlers only re-run SetControlStates: the widgets already hold the new values,
        /// and Save reads them directly.
        /// </summary>
        private void OnModeChange(object sender, System.EventArgs args) {
            SetControlStates();
        }
        private void OnHostChange(object sender, System.EventArgs args) {
            SetControlStates();
        }

        private void OnDatabaseChange(object sender, System.EventArgs args) {
            SetControlStates();
        }

        private void OnUseAccountSettingsToggle(object sender, System.EventArgs args) {
            SetControlStates();
        }
        private void OnAskPasswordToggle(object sender, System.EventArgs args) {
            SetControlStates();
        }

        private void OnPromptWithListToggle(object sender, System.EventArgs args) {
            SetControlStates();
        }

        private void OnBrowseDatabase(object sender, System.EventArgs args) {
        }

        private void OnBrowseKeyItem(object sender, System.EventArgs args) {
        }

        /// <summary>
        /// Credentials come either from the user's account settings or from this view's widgets.
        /// The 1Password session built from them feeds an entry picker whose choice is stored for
        /// Save.
        /// </summary>
        private void OnBrowseVaults(object sender, System.EventArgs args) {
            string username, password, secretKey;
            if (this.chkUseMyAccountSettings.Active == true) {
                // Account settings are read from the configured save location. If they have no
                // username, the account settings dialog opens: cancelling it aborts the browse,
                // and confirming it leads to a re-read.
                DataSourceUserSettings userSettings = MyAccountSettingsManager.GetUserSettings(DataSourceManager.UserSettings.OnePasswordSaveLocation);
                if (string.IsNullOrEmpty(userSettings.OnePasswordUsername)) {
                    if (!UIManager.ShowMyAccountSettings(MyAccountSettingsType.OnePassword)) {
                        return;
                    }
                    userSettings = MyAccountSettingsManager.GetUserSettings(DataSourceManager.UserSettings.OnePasswordSaveLocation);
                }

                username = userSettings.OnePasswordUsername;
                password = userSettings.OnePasswordPassword;
                secretKey = userSettings.OnePasswordSecretKey;
                // With keep-in-memory, the password comes from the in-memory field store after its
                // setup succeeds; a failed setup aborts the browse.
                if (userSettings.OnePasswordKeepPasswordInMemory) {
                    if (InMemoryFieldManager.SetupInMemoryFields(this.connection) == false) {
                        return;
                    }
                    password = InMemoryFieldManager.GetInMemoryFieldValue(InMemoryFieldManager.OnePasswordPasswordFieldID);
                }
            } else {
                username = this.txtWebUsername.Text;
                secretKey = this.txtWebSecretKey.Password;
                // "Always ask" prompts for the password on every browse instead of reading the
                // entry.
                if (this.chkAlwaysAskWebPassword.Active) {
                    password = UIManager.ShowLoginPassword(UIResources.FrmOnePasswordPassword_WizardTitle, ImageResources.CredentialOnePasswordLarge);
                } else {
                    password = this.txtWebPassword.Password;
                }
            }

            OnePasswordWebEndpoint selectedRegion = this.CurrentRegion;
            string customUuid = this.txtWebUuid.Text;
            // A blank UUID is generated here and written back to the field, so Save later stores
            // the same UUID used for this login.
            if (string.IsNullOrWhiteSpace(customUuid)) {
                customUuid = Client.GenerateRandomUuid(); 
                this.txtWebUuid.Text = customUuid;
            }

            Session session = null;
            // Auto logs in against the selected region and CustomUrl against the typed URL. A null
            // session shows an error and ends the browse without changing the selection.
            switch (this.CurrentHostMode) {
                case OnePasswordWebHostMode.Auto:
                    session = OnePasswordManager.Initialize(username, password, secretKey, customUuid, selectedRegion);
                    if (session == null) {
                        UIManager.ShowErrorMessage(string.Format(MsgResources.UnableToRetrieveXCredentials, BusinessResources.CredentialResolverConnectionType_OnePassword));
                        return;
                    }
                    break;
                case OnePasswordWebHostMode.CustomUrl:
                    // Unlike Save, this check applies even in template or default-settings mode,
                    // since a login needs a real URL.
                    if (string.IsNullOrEmpty(this.txtUrl.Text)) {
                        UIManager.ShowErrorMessage(MsgResources.TheUrlIsRequired);
                        return;
                    }
                    session = OnePasswordManager.Initialize(username, password, secretKey, customUuid, this.txtUrl.Text);
                    if (session == null) {
                        UIManager.ShowErrorMessage(string.Format(MsgResources.UnableToRetrieveXCredentials, BusinessResources.CredentialResolverConnectionType_OnePassword));
                        return;
                    }
                    break;
            }

            // The picker lists the manager's vaults for this session. A cancelled pick leaves the
            // title, account id and vault id unchanged; otherwise all three are replaced together.
            var result = UIService.ShowSelectOnePasswordWebEntry(OnePasswordManager.Vaults, session);
            if (result.Canceled == false) {
                this.txtWebTitle.Text = result.Account.Name;
                this.WebAccountId = result.Account.Id;
                this.selectedVaultID = result.VaultID;
            }
        }
        #endregion
    }
}
