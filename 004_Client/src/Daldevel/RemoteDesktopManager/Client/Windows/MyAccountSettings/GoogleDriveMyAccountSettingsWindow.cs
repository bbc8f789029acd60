using System;
using Client.Helpers;
using Client.Views.Controls;
using Client.Windows;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Google account that signs in to Google Drive, kept in the user settings of the data source.
    /// </summary>
    public class GoogleDriveMyAccountSettingsWindow : BaseModalDialog
    {
        [Gtk.Builder.Object] private readonly Gtk.Entry txtUsername;

        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        public GoogleDriveMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private GoogleDriveMyAccountSettingsWindow(Gtk.Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.txtUsername.Text = DataSourceManager.UserSettings.GoogleDriveUsername ?? string.Empty;        }

        private void OnClear(object sender, EventArgs args)
        {
            this.txtUsername.Text = string.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            DataSourceManager.UserSettings.GoogleDriveUsername = this.txtUsername.Text;
            DataSourceManager.SaveUserSettings();

            this.Respond(Gtk.ResponseType.Ok);
            this.Hide();
        }
    }
}
