using Client.Converters;
using Client.Helpers;
using Client.PropertyGrids.EditEditor;
using Client.Tools;
using Client.Views;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Resources.Translation;
using Gdk;
using Gtk;
using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;
using System;

namespace Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Kaspersky sign-in details: email, password and master password, kept in the
    /// user settings.
    /// </summary>
    public class KasperskyMyAccountSettingsWindow : BaseModalDialog
    {
        [Builder.Object] private readonly Entry txtEmail;

        private readonly PasswordEntry txtPassword;
        private readonly PasswordEntry txtMasterPassword;

        public KasperskyMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {

        }

        /// <summary>
        /// Autoconnect must run before anything else here, since it fills the builder-bound fields
        /// and wires the handlers this constructor then uses.
        /// </summary>
        private KasperskyMyAccountSettingsWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordVisibility"));
            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), builder.GetObject("butPasswordVisibility") as Button);
            var txtPasswordVisibility = new PasswordStrengthEntry(builder.GetRawOwnedObject("txtPasswordVisibility"), this.txtPassword);

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butMasterPasswordVisibility"));
            this.txtMasterPassword = new PasswordEntry(builder.GetRawOwnedObject("txtMasterPassword"), builder.GetObject("butMasterPasswordVisibility") as Button);

            // Null settings are shown as empty strings so the required-field checks in OnOk see an
            // empty value rather than null.
            this.txtEmail.Text = DataSourceManager.UserSettings.KasperskyEmail ?? string.Empty;
            this.txtPassword.Password = DataSourceManager.UserSettings.KasperskyPassword ?? string.Empty;
            this.txtMasterPassword.Password = DataSourceManager.UserSettings.KasperskyMasterPassword ?? string.Empty;
        }

        private void OnPasswordGenerator(object sender, EventArgs args)
        {
            var password = UIManager.ShowPasswordGenerator(true, null);

            if (!string.IsNullOrEmpty(password))
            {
                this.txtPassword.Password = password;
            }
        }

        private void OnMasterPasswordGenerator(object sender, EventArgs args)
        {
            var password = UIManager.ShowPasswordGenerator(true, null);

            if (!string.IsNullOrEmpty(password))
            {
                this.txtMasterPassword.Password = password;
            }
        }

        private void OnClear(object sender, EventArgs args)
        {
            this.txtEmail.Text = this.txtPassword.Password = this.txtMasterPassword.Password = string.Empty;
        }

        /// <summary>
        /// All three fields empty means clearing the details, which is allowed and saved as empty.
        /// Once any one is filled, all three are required.
        /// </summary>
        private void OnOk(object sender, EventArgs args)
        {
            if (!string.IsNullOrEmpty(this.txtEmail.Text) ||
                    !string.IsNullOrEmpty(this.txtPassword.Password) ||
                    !string.IsNullOrEmpty(this.txtMasterPassword.Password))
            {
                // The checks run in field order and stop at the first empty one, so only one
                // message is shown per click.
                if (string.IsNullOrEmpty(this.txtEmail.Text))
                {
                    UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired);
                    return;
                }

                if (string.IsNullOrEmpty(this.txtPassword.Password))
                {
                    UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                    return;
                }

                if (string.IsNullOrEmpty(this.txtMasterPassword.Password))
                {
                    UIManager.ShowErrorMessage(MsgResources.TheMasterPasswordIsRequired);
                    return;
                }
            }

            // The settings are assigned only after validation passes. A failed check returns early
            // and leaves the stored values unchanged.
            DataSourceManager.UserSettings.KasperskyEmail = this.txtEmail.Text;
            DataSourceManager.UserSettings.KasperskyPassword = this.txtPassword.Password;
            DataSourceManager.UserSettings.KasperskyMasterPassword = this.txtMasterPassword.Password;

            DataSourceManager.SaveUserSettings();

            this.Respond(ResponseType.Ok);
            this.Hide();
        }
    }
}
