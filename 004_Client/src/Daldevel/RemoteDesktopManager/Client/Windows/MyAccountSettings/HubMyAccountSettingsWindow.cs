using System;
using Client.Helpers;
using Client.Views.Controls;
using Client.Windows;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Password Hub user name and password, kept in the user settings of the data source.
    /// </summary>
    public class HubMyAccountSettingsWindow : BaseModalDialog
    {
        [Gtk.Builder.Object] private readonly Gtk.Entry txtUsername;

        private readonly PasswordEntry txtPassword;

        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        public HubMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private HubMyAccountSettingsWindow(Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.txtUsername.Text = DataSourceManager.UserSettings.HubUsername ?? string.Empty;
            new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordVisibility"));
            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), builder.GetObject("butPasswordVisibility") as Gtk.Button);
            this.txtPassword.Password = DataSourceManager.UserSettings.HubPassword ?? string.Empty;
        }

        private void OnClear(object sender, EventArgs args)
        {
            this.txtUsername.Text = this.txtPassword.Password = string.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Both fields empty clears the stored credentials; one filled needs the other.
            if (!string.IsNullOrEmpty(this.txtUsername.Text) || !string.IsNullOrEmpty(this.txtPassword.Password))
            {
                if (string.IsNullOrEmpty(this.txtUsername.Text))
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

            DataSourceManager.UserSettings.HubUsername = this.txtUsername.Text;
            DataSourceManager.UserSettings.HubPassword = this.txtPassword.Password;
            DataSourceManager.SaveUserSettings();

            this.Respond(Gtk.ResponseType.Ok);
            this.Hide();
        }
    }
}
