using System;
using Client.Helpers;
using Client.Views.Controls;
using Client.Windows;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Password Manager Pro user name and password, kept in the user settings of the data source.
    /// </summary>
    public class PMProMyAccountSettingsWindow : BaseModalDialog
    {
        [Gtk.Builder.Object] private readonly Gtk.Entry txtUsername;
        [Gtk.Builder.Object] private readonly Gtk.Button butClear;

        private readonly PasswordEntry txtPassword;

        private readonly bool viewOnly;

        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        /// <param name="viewOnly">Shows the stored values without letting them change.</param>
        public PMProMyAccountSettingsWindow(bool viewOnly) : this(viewOnly, BuilderHelper.CreateBuilder())
        {
        }

        private PMProMyAccountSettingsWindow(bool viewOnly, Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.txtUsername.Text = DataSourceManager.UserSettings.PMProUsername ?? string.Empty;
            new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordVisibility"));
            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), builder.GetObject("butPasswordVisibility") as Gtk.Button);
            this.txtPassword.Password = DataSourceManager.UserSettings.PMProPassword ?? string.Empty;

            // Shown to be read only: the fields cannot be changed and nothing is saved.
            this.viewOnly = viewOnly;
            this.txtUsername.IsEditable = !viewOnly;
            this.txtPassword.IsEditable = !viewOnly;
            this.butClear.Sensitive = !viewOnly;
        }

        private void OnClear(object sender, EventArgs args)
        {
            this.txtUsername.Text = this.txtPassword.Password = string.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            if (this.viewOnly)
            {
                this.Respond(Gtk.ResponseType.Ok);
                this.Hide();
                return;
            }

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

            DataSourceManager.UserSettings.PMProUsername = this.txtUsername.Text;
            DataSourceManager.UserSettings.PMProPassword = this.txtPassword.Password;
            DataSourceManager.SaveUserSettings();

            this.Respond(Gtk.ResponseType.Ok);
            this.Hide();
        }
    }
}
