/*
 * Edits the Bitwarden username and password held in DataSourceManager.UserSettings. The
 * constructor loads them, showing null as empty. OnPasswordGenerator and OnClear change only the
 * entries. OnOk checks that the two fields are either both filled or both empty, then saves,
 * persists and closes with an Ok response.
 */
using Client.Helpers;
using Client.Tools;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;

namespace Client.Windows.MyAccountSettings
{
    public class BitWardenMyAccountSettingsWindow : BaseModalDialog
    {
        [Gtk.Builder.Object] private readonly Gtk.Entry txtEmail;

        private readonly PasswordEntry txtPassword;

        public BitWardenMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private BitWardenMyAccountSettingsWindow(Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordVisibility"));
            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), builder.GetObject("butPasswordVisibility") as Gtk.Button);

            // Null settings become empty strings, so the entries and OnOk's emptiness checks see
            // one form.
            this.txtEmail.Text = DataSourceManager.UserSettings.BitwardenUsername ?? string.Empty;
            this.txtPassword.Password = DataSourceManager.UserSettings.BitwardenPassword ?? string.Empty;
        }

        private void OnPasswordGenerator(object sender, EventArgs args)
        {
            var password = UIManager.ShowPasswordGenerator(true);

            // A null or empty result means no password was produced, so the current password
            // stays.
            if (!string.IsNullOrEmpty(password))
            {
                this.txtPassword.Password = password;
            }
        }

        private void OnClear(object sender, EventArgs args)
        {
            // The chained assignment sets the password to empty first, then sets the email to that
            // same empty value.
            this.txtEmail.Text = this.txtPassword.Password = string.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Both fields empty is accepted and clears the stored account. One field filled
            // without the other shows an error and keeps the dialog open. Example: an email with
            // an empty password gives ThePasswordIsRequired.
            if (!string.IsNullOrEmpty(this.txtEmail.Text) ||
                !string.IsNullOrEmpty(this.txtPassword.Password))
            {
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
            }

            DataSourceManager.UserSettings.BitwardenUsername = this.txtEmail.Text;
            DataSourceManager.UserSettings.BitwardenPassword = this.txtPassword.Password;
            DataSourceManager.SaveUserSettings();

            this.Respond(Gtk.ResponseType.Ok);
            this.Hide();
        }
    }
}
