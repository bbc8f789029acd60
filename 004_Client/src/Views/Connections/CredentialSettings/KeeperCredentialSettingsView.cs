/*
 * Edits the Keeper credential settings of a connection in a GTK form. The constructor binds the
 * widgets from a Builder, then LoadSettings copies the connection's stored Keeper values into them
 * and calls SetControlStates. Every toggle or combo handler calls SetControlStates again, so that
 * visibility and sensitivity follow the chosen login type, the private key type and the check
 * boxes. OnBrowseCredentials picks the username and password the chosen login mode needs, fetches
 * the vault records and stores the title and Uid of the record the user selects. Save validates
 * the form and writes the values back, clearing any value the chosen mode does not use.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Client.Windows.Select;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Gtk;

namespace Client.Views.Connections.CredentialSettings
{
    [EditorForTypeDescriptor(typeof(KeeperCredentialResolverConnectionTypeDescriptor))]
    public class KeeperCredentialSettingsView : BaseConnectionSettingsView
    {
        /// <summary>
        /// Column of each combo model that holds the enum value; both Current* properties cast what
        /// they read from this column.
        /// </summary>
        private const int COMBOBOX_COLUMN_VALUE = 1;

        [Builder.Object] private readonly Label lblLoginType;
        [Builder.Object] private readonly Label lblEmail;
        [Builder.Object] private readonly Label lblEnterpriseDomain;
        [Builder.Object] private readonly Label lblMasterPassword;
        [Builder.Object] private readonly Label lblCredentials;
        [Builder.Object] private readonly Label lblPrivateKey;
        [Builder.Object] private readonly Label lblFieldName;
        [Builder.Object] private readonly Button butHidePassword;
        [Builder.Object] private readonly Button butBrowseCredentials;
        [Builder.Object] private readonly CheckButton chkUseMyAccount;
        [Builder.Object] private readonly CheckButton chkUseMasterPassword;
        [Builder.Object] private readonly CheckButton chkAlwaysAskPassword;
        [Builder.Object] private readonly CheckButton chkAlwaysPromptWithList;
        [Builder.Object] private readonly Entry txtEmail;
        [Builder.Object] private readonly Entry txtEnterpriseDomain;
        [Builder.Object] private readonly Entry txtCredentials;
        [Builder.Object] private readonly Entry txtCustomFieldName;
        [Builder.Object] private readonly ComboBox cbLoginType;
        [Builder.Object] private readonly ComboBox cbPrivateKey;
        [Builder.Object] private readonly SizeGroup sgEmail;
        [Builder.Object] private readonly SizeGroup sgPassword;
        [Builder.Object] private readonly SizeGroup sgEnterpriseDomain;

        /// <summary>
        /// Not a Builder.Object field: the constructor builds it around the raw widget so it can be
        /// tied to the hide-password button and the connection.
        /// </summary>
        private readonly PasswordEntry txtPassword;
        private readonly Connection credentialsConnection;

        /// <summary>
        /// Uid of the chosen Keeper record. Only the record title is shown in txtCredentials, so
        /// this field carries the id between OnBrowseCredentials and Save.
        /// </summary>
        private string selectedAccountId;

        public KeeperCredentialSettingsView(Connection credentialsConnection) : this(credentialsConnection, BuilderHelper.CreateBuilder(@"/opt/daldevel/RDM/Linux/RemoteDesktopManager/Core/Client/Views/Connections/CredentialSettings/KeeperCredentialSettingsView.cs"))
        {
        }

        private KeeperCredentialSettingsView(Connection credentialsConnection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            // Autoconnect fills the Builder.Object fields and wires the handlers. It must run
            // first, because the PasswordEntry below takes butHidePassword.
            builder.Autoconnect(this);

            BuilderHelper.Translate(this);

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butHidePassword"));

            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), this.butHidePassword)
            {
                TouchConnection = credentialsConnection
            };

            this.credentialsConnection = credentialsConnection;

            // Runs last, because it writes txtPassword.Password and needs every widget to be in
            // place.
            LoadSettings(credentialsConnection);
        }

        private KeeperLoginType CurrentKeeperLoginType
        {
            get
            {
                // With no active row this falls back to User, so SetControlStates and Save still
                // get a defined login type.
                return this.cbLoginType.GetActiveIter(out TreeIter iter) ? (KeeperLoginType)this.cbLoginType.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE) : KeeperLoginType.User;
            }
        }

        private KeeperPrivateKeyType CurrentKeeperPrivateKeyType
        {
            get
            {
                // With no active row this falls back to FileAttachment.
                return this.cbPrivateKey.GetActiveIter(out TreeIter iter) ? (KeeperPrivateKeyType)this.cbPrivateKey.Model.GetValue(iter, COMBOBOX_COLUMN_VALUE) : KeeperPrivateKeyType.FileAttachment;
            }
        }

        public override bool Save()
        {
            // Any other credential type skips both validation and writing, and Save reports
            // success.
            if (this.credentialsConnection.Credentials.CredentialType != CredentialResolverConnectionType.KeeperEnterprise)
            {
                return true;
            }

            KeeperLoginType loginType = this.CurrentKeeperLoginType;
            KeeperPrivateKeyType privateKeyType = this.CurrentKeeperPrivateKeyType;

            // Checks run in this order, and the first failing one shows its message and blocks the
            // save. An email is required unless the mode is SSO or the user's own account settings
            // are used.
            if (loginType != KeeperLoginType.Sso && !this.chkUseMyAccount.Active && string.IsNullOrEmpty(this.txtEmail.Text))
            {
                UIManager.ShowErrorMessage(MsgResources.TheEmailIsRequired);

                return false;
            }

            if (loginType == KeeperLoginType.Sso && string.IsNullOrEmpty(this.txtEnterpriseDomain.Text))
            {
                UIManager.ShowErrorMessage(MsgResources.TheEnterpriseDomainIsRequired);

                return false;
            }

            // A record must be chosen unless the list will be shown at every connection.
            if (string.IsNullOrEmpty(this.selectedAccountId) && !this.chkAlwaysPromptWithList.Active)
            {
                UIManager.ShowErrorMessage(MsgResources.YouMustSelectACredentialEntry);

                return false;
            }

            if (this.chkAlwaysAskPassword.Active)
            {
                this.txtPassword.Password = string.Empty;
            }

            // The my-account flag is stored only for non-SSO logins and only when policy allows
            // it, so LoadSettings and the saved state stay consistent under that policy.
            this.credentialsConnection.Credentials.KeeperUseMyAccountSettings = loginType != KeeperLoginType.Sso && this.chkUseMyAccount.Active && !PolicyManager.Policy.DisableMyAccountSettings;
            this.credentialsConnection.Credentials.KeeperUsername = loginType != KeeperLoginType.Sso && !this.credentialsConnection.Credentials.KeeperUseMyAccountSettings ? this.txtEmail.Text : string.Empty;
            // A password is stored only for User, or for AdminUser with the master password
            // checked, and only when neither my-account nor always-ask is active. For example,
            // AdminUser with the master password unchecked stores an empty string.
            this.credentialsConnection.Credentials.KeeperPassword = !this.credentialsConnection.Credentials.KeeperUseMyAccountSettings && !this.chkAlwaysAskPassword.Active && (loginType == KeeperLoginType.User || loginType == KeeperLoginType.AdminUser && this.chkUseMasterPassword.Active) ?
                    this.txtPassword.Password : string.Empty;
            this.credentialsConnection.Credentials.KeeperEnterpriseDomain = loginType == KeeperLoginType.Sso ? this.txtEnterpriseDomain.Text : string.Empty;
            // The always-ask flag uses the same login-type condition as the password, so it is
            // saved false for SSO and for AdminUser without a master password.
            this.credentialsConnection.Credentials.KeeperAlwaysPromptForPassword = this.chkAlwaysAskPassword.Active && (loginType == KeeperLoginType.User || loginType == KeeperLoginType.AdminUser && this.chkUseMasterPassword.Active);
            this.credentialsConnection.Credentials.KeeperAlwaysPromptWithList = this.chkAlwaysPromptWithList.Active;
            this.credentialsConnection.Credentials.KeeperUseAlternatePassword = this.chkUseMasterPassword.Active;
            // When the list is prompted every time, both the stored record name and the stored id
            // are cleared.
            this.credentialsConnection.Credentials.KeeperAccountName = !this.chkAlwaysPromptWithList.Active ? this.txtCredentials.Text : string.Empty;
            this.credentialsConnection.Credentials.KeeperAccountId = !this.chkAlwaysPromptWithList.Active ? this.selectedAccountId : string.Empty;
            this.credentialsConnection.Credentials.KeeperLoginType = loginType;
            this.credentialsConnection.Credentials.KeeperPrivateKeyType = privateKeyType;
            // The custom field name is kept only when the private key comes from a custom field.
            this.credentialsConnection.Credentials.KeeperPrivateKeyCustomFieldName = privateKeyType == KeeperPrivateKeyType.CustomField ? this.txtCustomFieldName.Text : string.Empty;

            return true;
        }

        private void LoadSettings(Connection connection)
        {
            // When policy disables my-account settings, the box loads unchecked even if the stored
            // flag is true.
            this.chkUseMyAccount.Active = connection.Credentials.KeeperUseMyAccountSettings && !PolicyManager.Policy.DisableMyAccountSettings;
            this.txtEmail.Text = connection.Credentials.KeeperUsername;
            this.txtPassword.Password = connection.Credentials.KeeperPassword;
            this.txtEnterpriseDomain.Text = connection.Credentials.KeeperEnterpriseDomain;
            this.chkUseMasterPassword.Active = connection.Credentials.KeeperUseAlternatePassword;
            this.chkAlwaysPromptWithList.Active = connection.Credentials.KeeperAlwaysPromptWithList;
            this.chkAlwaysAskPassword.Active = connection.Credentials.KeeperAlwaysPromptForPassword;

            this.txtCredentials.Text = connection.Credentials.KeeperAccountName;
            this.selectedAccountId = connection.Credentials.KeeperAccountId;

            // Both combos are filled, and their stored values selected, before SetControlStates
            // runs, so the Current* properties read the saved choices.
            EnumHelper.PopulateLocalized<KeeperPrivateKeyType>(this.cbPrivateKey, value => value == connection.Credentials.KeeperPrivateKeyType);
            this.txtCustomFieldName.Text = connection.Credentials.KeeperPrivateKeyCustomFieldName;

            EnumHelper.PopulateLocalized<KeeperLoginType>(this.cbLoginType, value => value == connection.Credentials.KeeperLoginType);

            SetControlStates();
        }

        /// <summary>
        /// Derives every visibility and sensitivity from the current widget values. It changes no
        /// stored data, so any handler may call it at any time.
        /// </summary>
        private void SetControlStates()
        {
            var loginType = this.CurrentKeeperLoginType;
            var privateKeyType = this.CurrentKeeperPrivateKeyType;

            this.chkUseMyAccount.Visible = loginType != KeeperLoginType.Sso && !PolicyManager.Policy.DisableMyAccountSettings;
            this.txtEmail.Sensitive = !this.chkUseMyAccount.Active;
            // The password entry also turns insensitive when the data source disables shared
            // passwords. The hide button below does not take that setting into account.
            this.txtPassword.Sensitive = !this.chkUseMyAccount.Active && !this.chkAlwaysAskPassword.Active && !ConnectionManager.DataSourceSettings.DisableSharedPassword;
            this.butHidePassword.Sensitive = !this.chkUseMyAccount.Active && !this.chkAlwaysAskPassword.Active;
            this.chkAlwaysAskPassword.Sensitive = !this.chkUseMyAccount.Active;
            this.butBrowseCredentials.Sensitive = !this.chkAlwaysPromptWithList.Active;

            // Each label copies the sensitivity of the control it describes, so these lines must
            // come after the controls are set.
            this.lblEmail.Sensitive = this.txtEmail.Sensitive;
            this.lblMasterPassword.Sensitive = this.txtPassword.Sensitive;
            this.lblCredentials.Sensitive = this.butBrowseCredentials.Sensitive;

            // The size groups switch whole rows at once. Email rows show for every non-SSO login,
            // password rows for User or for AdminUser with the master password, and domain rows
            // only for SSO.
            this.sgEmail.Widgets.ForEach(widget => widget.Visible = loginType != KeeperLoginType.Sso);
            this.sgPassword.Widgets.ForEach(widget => widget.Visible = loginType == KeeperLoginType.User || loginType == KeeperLoginType.AdminUser && this.chkUseMasterPassword.Active);
            this.sgEnterpriseDomain.Widgets.ForEach(widget => widget.Visible = loginType == KeeperLoginType.Sso);

            this.chkUseMasterPassword.Visible = loginType == KeeperLoginType.AdminUser;

            this.txtCustomFieldName.Visible = privateKeyType == KeeperPrivateKeyType.CustomField;
            this.lblFieldName.Visible = privateKeyType == KeeperPrivateKeyType.CustomField;
        }

        /// <summary>
        /// Runs a vault lookup with the credentials the current form implies, then lets the user
        /// pick a record. Every early return leaves txtCredentials and selectedAccountId unchanged.
        /// </summary>
        private void OnBrowseCredentials(object sender, EventArgs args)
        {
            KeeperLoginType loginType = this.CurrentKeeperLoginType;
            string username = string.Empty;
            string password = string.Empty;
            bool useAltPassword = loginType == KeeperLoginType.AdminUser && this.chkUseMasterPassword.Active;

            // SSO passes the enterprise domain as the username and no password.
            if (loginType == KeeperLoginType.Sso)
            {
                username = this.txtEnterpriseDomain.Text;
                password = string.Empty;
            }
            else if (this.chkUseMyAccount.Active && !PolicyManager.Policy.DisableMyAccountSettings)
            {
                // If no personal Keeper username is set, the my-account settings dialog opens, and
                // the browse is cancelled when that dialog returns false. The settings are read
                // after the dialog, so values entered there are used.
                if (string.IsNullOrEmpty(DataSourceManager.UserSettings.KeeperUsername) && !UIService.ShowKeeperMyAccountSettings())
                {
                    return;
                }

                username = DataSourceManager.UserSettings.KeeperUsername;
                password = DataSourceManager.UserSettings.KeeperPassword;
            }
            else
            {
                username = this.txtEmail.Text;
                password = this.txtPassword.Password;

                // With always-ask on, the typed password is replaced by a prompt, and an empty
                // answer cancels the browse.
                if ((loginType == KeeperLoginType.User || useAltPassword) && this.chkAlwaysAskPassword.Active)
                {
                    password = UIService.ShowLoginPassword(BusinessResources.CredentialResolverConnectionType_KeeperEnterprise, ImageResources.DashboardKeeperLarge);

                    if (string.IsNullOrEmpty(password))
                    {
                        return;
                    }
                }
            }

            KeeperSecurity.Vault.VaultOnline vault;
            IKeeperRecord[] records;

            // Any exception from the lookup ends the browse silently, as does a null vault or
            // record list below.
            try
            {
                (vault, records) = KeeperManager.GetAccounts(loginType, username, password, useAltPassword, this.credentialsConnection);
            }
            catch (Exception)
            {
                return;
            }

            if (vault == null || records == null)
                return;

            var selectForm = new SelectKeeperCredentialsWindow(vault, records, loginType, username, password, useAltPassword, this.credentialsConnection);

            try
            {
                // Only OK copies the selected record's title and Uid. The finally block destroys
                // the window on every path.
                if ((ResponseType)selectForm.Run() != ResponseType.Ok)
                {
                    return;
                }

                this.txtCredentials.Text = selectForm.KeeperRecordCredentials.Title;
                this.selectedAccountId = selectForm.KeeperRecordCredentials.Uid;
            }
            finally
            {
                selectForm.Destroy();
            }
        }

        /// <summary>
        /// These handlers all just recompute the control states after the widget they are attached
        /// to changes.
        /// </summary>
        private void OnAlwaysAskPassword(object sender, EventArgs args)
        {
            this.SetControlStates();
        }

        private void OnAlwaysPromptList(object sender, EventArgs args)
        {
            this.SetControlStates();
        }

        private void OnUseMasterPasswordChanged(object sender, EventArgs args)
        {
            this.SetControlStates();
        }

        private void OnLoginTypeChanged(Object sender, System.EventArgs args)
        {
            this.SetControlStates();
        }

        private void OnPrivateKeyChanged(Object sender, System.EventArgs args)
        {
            this.SetControlStates();
        }

        private void OnUseMyCredentials(object sender, EventArgs args)
        {
            this.SetControlStates();
        }
    }
}
