using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Keeper user name and master password, kept in the user settings of the data source.
    /// </summary>
    public class KeeperMyAccountSettingsWindow : UserPasswordMyAccountSettingsWindow
    {
        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        public KeeperMyAccountSettingsWindow()
            : base("Keeper - My account settings", DataSourceManager.UserSettings.KeeperUsername, DataSourceManager.UserSettings.KeeperPassword, (settings, userName, password) =>
            {
                settings.KeeperUsername = userName;
                settings.KeeperPassword = password;
            })
        {
        }
    }
}
