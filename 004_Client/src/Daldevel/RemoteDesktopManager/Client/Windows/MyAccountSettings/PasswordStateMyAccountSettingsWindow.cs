using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the PasswordState user name and password, kept in the user settings of the data source.
    /// </summary>
    public class PasswordStateMyAccountSettingsWindow : UserPasswordMyAccountSettingsWindow
    {
        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        public PasswordStateMyAccountSettingsWindow()
            : base("PasswordState - My account settings", DataSourceManager.UserSettings.PasswordStateUsername, DataSourceManager.UserSettings.PasswordStatePassword, (settings, userName, password) =>
            {
                settings.PasswordStateUsername = userName;
                settings.PasswordStatePassword = password;
            })
        {
        }
    }
}
