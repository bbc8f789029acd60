namespace Client.Views.MyAccountSettings.Credentials
{
    using Client.Helpers;
    using Client.Views.Controls;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>A OnePassword my account settings view.</summary>
    public class OnePasswordMyAccountSettingsView : BaseMyAccountSettingsView
    {
        /// <summary>The lbl email.</summary>
        [Builder.Object]
        private readonly Label lblEmail;

        /// <summary>The lbl secret key.</summary>
        [Builder.Object]
        private readonly Label lblSecretKey;

        /// <summary>The lbl password.</summary>
        [Builder.Object]
        private readonly Label lblPassword;

        /// <summary>The text username.</summary>
        [Builder.Object]
        private readonly Entry txtUsername;

        /// <summary>The text password strength.</summary>
        [Builder.Object]
        private readonly Entry txtPasswordStrength;

        /// <summary>The chk keep in memory.</summary>
        [Builder.Object]
        private readonly CheckButton chkKeepInMemory;

        /// <summary>The but clear.</summary>
        [Builder.Object]
        private readonly Button butClear;

        /// <summary>The but reveal password.</summary>
        [Builder.Object]
        private readonly Button butRevealPassword;

        /// <summary>The text secret key.</summary>
        private readonly PasswordEntry txtSecretKey;

        /// <summary>The text password.</summary>
        private readonly PasswordEntry txtPassword;

        /// <summary>Initializes a new instance of the &lt;see cref="OnePasswordMyAccountSettingsView"/&gt; class.</summary>
        public OnePasswordMyAccountSettingsView() : this(BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>Initializes a new instance of the &lt;see cref="OnePasswordMyAccountSettingsView"/&gt; class.</summary>
        /// <param name="builder">The builder.</param>
        private OnePasswordMyAccountSettingsView(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            // Autoconnect must run first: it fills the Builder.Object fields and wires the
            // OnKeepInMemory and OnClear handlers used below.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // The reveal button is wrapped before the entry that uses it, so the entry receives an
            // already configured button.
            new PasswordVisibilityButton(builder.GetRawOwnedObject("butRevealSecretKey"));
            txtSecretKey = new PasswordEntry(builder.GetRawOwnedObject(nameof(txtSecretKey)), builder.GetObject("butRevealSecretKey") as Button);
            new PasswordVisibilityButton(builder.GetRawOwnedObject(nameof(butRevealPassword)));
            txtPassword = new PasswordEntry(builder.GetRawOwnedObject(nameof(txtPassword)), builder.GetObject(nameof(butRevealPassword)) as Button);
            // The strength meter follows txtPassword, so it must be created after that entry
            // exists.
            new PasswordStrengthEntry(builder.GetRawOwnedObject(nameof(txtPasswordStrength)), txtPassword);
            // This runs before any settings are loaded, so the first state reflects the unchecked
            // default of the check box.
            this.SetControlStates();
        }

        /// <summary>returns true if the controls are OK for saving.</summary>
        /// <returns>true if it succeeds, false if it fails.</returns>
        public override bool CanSaveFromControls()
        {
            // A completely blank form is valid and saves empty credentials.
            if (string.IsNullOrEmpty(this.txtUsername.Text) && string.IsNullOrEmpty(this.txtPassword.Password) && string.IsNullOrEmpty(this.txtSecretKey.Password) && !this.chkKeepInMemory.Active)
                return true;

            if (string.IsNullOrEmpty(this.txtUsername.Text))
            {
                UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired);
                return false;
            }

            // When the password is kept in memory it is not stored, so an empty password is
            // allowed in that case.
            if (string.IsNullOrEmpty(this.txtPassword.Password) && !this.chkKeepInMemory.Active)
            {
                UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                return false;
            }

            // The secret key is required even in keep-in-memory mode.
            if (string.IsNullOrEmpty(this.txtSecretKey.Password))
            {
                UIManager.ShowErrorMessage(MsgResources.TheSecretKeyIsRequired);
                return false;
            }

            return true;
        }

        /// <summary>Clears the credentials.</summary>
        public override void ClearCredentials()
        {
            this.txtUsername.Text = string.Empty;
            this.txtPassword.Password = string.Empty;
            this.txtSecretKey.Password = string.Empty;
            this.chkKeepInMemory.Active = false;
        }

        /// <summary>Sets the control states.</summary>
        public override void SetControlStates()
        {
            this.lblPassword.Sensitive = !this.chkKeepInMemory.Active;
            this.txtPassword.Sensitive = !this.chkKeepInMemory.Active;
            this.butRevealPassword.Sensitive = !this.chkKeepInMemory.Active && !PolicyManager.Policy.DisableRevealPasswordInMyAccountSettings;
            this.txtPasswordStrength.Sensitive = !this.chkKeepInMemory.Active;
            // The clear button appears only while an in-memory value exists under this identifier.
            this.butClear.Visible = InMemoryFieldManager.InMemoryFieldExists(InMemoryFieldManager.OnePasswordPasswordFieldID);
            base.SetControlStates();
        }

        /// <summary>Clears the settings.</summary>
        /// <param name="userSettings">The user settings.</param>
        protected override void ClearSettings(DataSourceUserSettings userSettings)
        {
            userSettings.OnePasswordUsername = string.Empty;
            userSettings.OnePasswordPassword = string.Empty;
            userSettings.OnePasswordSecretKey = string.Empty;
            userSettings.OnePasswordKeepPasswordInMemory = false;
        }

        /// <summary>Loads the settings.</summary>
        /// <param name="userSettings">The user settings.</param>
        protected override void LoadSettings(DataSourceUserSettings userSettings)
        {
            this.txtUsername.Text = userSettings.OnePasswordUsername;
            this.txtPassword.Password = userSettings.OnePasswordPassword;
            this.txtSecretKey.Password = userSettings.OnePasswordSecretKey;
            this.chkKeepInMemory.Active = userSettings.OnePasswordKeepPasswordInMemory;
        }

        /// <summary>Saves a settings.</summary>
        /// <param name="userSettings">The user settings.</param>
        protected override void SaveSettings(DataSourceUserSettings userSettings)
        {
            userSettings.OnePasswordUsername = this.txtUsername.Text;
            // In keep-in-memory mode the password is never persisted, and any typed password is
            // dropped.
            userSettings.OnePasswordPassword = this.chkKeepInMemory.Active ? string.Empty : txtPassword.Password;
            userSettings.OnePasswordSecretKey = this.txtSecretKey.Password;
            userSettings.OnePasswordKeepPasswordInMemory = this.chkKeepInMemory.Active;
        }

        /// <summary>
        /// Saves the settings indicate that this connection settings should be saved to database or local.
        /// </summary>
        /// <param name="saveLocation">The save location.</param>
        protected override void SaveSettingsGeneral(MyAccountSettingsSaveLocation saveLocation)
        {
            DataSourceManager.UserSettings.OnePasswordSaveLocation = saveLocation;
        }

        /// <summary>Executes the keep in memory action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnKeepInMemory(object sender, System.EventArgs args)
        {
            this.SetControlStates();
        }

        /// <summary>Executes the clear action.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="args">Event information.</param>
        private void OnClear(object sender, System.EventArgs args)
        {
            // SetControlStates is called afterwards so the clear button hides once the value is
            // gone.
            InMemoryFieldManager.ClearInMemoryField(InMemoryFieldManager.OnePasswordPasswordFieldID);
            this.SetControlStates();
        }
    }
}
