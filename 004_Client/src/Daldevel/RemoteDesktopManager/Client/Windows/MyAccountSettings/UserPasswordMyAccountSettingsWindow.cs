using System;
using Client.Helpers;
using Client.Views.Controls;
using Client.Windows;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for a password manager's user name and password, kept in the user settings of the
    /// data source; each password manager's window names its title and the two settings.
    /// </summary>
    public abstract class UserPasswordMyAccountSettingsWindow : BaseModalDialog
    {
        [Gtk.Builder.Object] private readonly Gtk.Entry txtUsername;
        [Gtk.Builder.Object] private readonly Gtk.Button butClear;

        private readonly PasswordEntry txtPassword;

        private readonly bool viewOnly;

        private readonly Action<DataSourceUserSettings, string, string> save;

        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        /// <param name="viewOnly">Shows the stored values without letting them change.</param>
        protected UserPasswordMyAccountSettingsWindow(string title, string userName, string password, Action<DataSourceUserSettings, string, string> save, bool viewOnly = false)
            : this(title, userName, password, save, viewOnly, BuilderHelper.CreateBuilder())
        {
        }

        private UserPasswordMyAccountSettingsWindow(string title, string userName, string password, Action<DataSourceUserSettings, string, string> save, bool viewOnly, Gtk.Builder builder)
            : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.Title = title;
            this.save = save;

            this.txtUsername.Text = userName ?? string.Empty;
            new PasswordVisibilityButton(builder.GetRawOwnedObject("butPasswordVisibility"));
            this.txtPassword = new PasswordEntry(builder.GetRawOwnedObject("txtPassword"), builder.GetObject("butPasswordVisibility") as Gtk.Button);
            this.txtPassword.Password = password ?? string.Empty;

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
            if (!this.viewOnly)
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

                this.save(DataSourceManager.UserSettings, this.txtUsername.Text, this.txtPassword.Password);
                DataSourceManager.SaveUserSettings();
            }

            this.Respond(Gtk.ResponseType.Ok);
            this.Hide();
        }
    }
}
