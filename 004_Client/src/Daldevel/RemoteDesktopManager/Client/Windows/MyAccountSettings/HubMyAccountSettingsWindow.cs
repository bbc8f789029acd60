using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Password Hub user name and password, kept in the user settings of the data source.
    /// </summary>
    public class HubMyAccountSettingsWindow : UserPasswordMyAccountSettingsWindow
    {
        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        public HubMyAccountSettingsWindow()
            : base("Password Hub - My account settings", DataSourceManager.UserSettings.HubUsername, DataSourceManager.UserSettings.HubPassword, (settings, userName, password) =>
            {
                settings.HubUsername = userName;
                settings.HubPassword = password;
            })
        {
        }
    }
}
