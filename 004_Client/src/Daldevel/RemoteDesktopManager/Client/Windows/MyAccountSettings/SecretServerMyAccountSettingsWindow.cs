using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Secret Server user name and password, kept in the user settings of the data source.
    /// </summary>
    public class SecretServerMyAccountSettingsWindow : UserPasswordMyAccountSettingsWindow
    {
        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        public SecretServerMyAccountSettingsWindow()
            : base("Secret Server - My account settings", DataSourceManager.UserSettings.SecretServerUsername, DataSourceManager.UserSettings.SecretServerPassword, (settings, userName, password) =>
            {
                settings.SecretServerUsername = userName;
                settings.SecretServerPassword = password;
            })
        {
        }
    }
}
