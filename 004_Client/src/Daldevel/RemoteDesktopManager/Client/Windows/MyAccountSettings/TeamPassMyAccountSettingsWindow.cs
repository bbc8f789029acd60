using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the TeamPass user name and password, kept in the user settings of the data source.
    /// </summary>
    public class TeamPassMyAccountSettingsWindow : UserPasswordMyAccountSettingsWindow
    {
        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        public TeamPassMyAccountSettingsWindow()
            : base("TeamPass - My account settings", DataSourceManager.UserSettings.TeamPassUsername, DataSourceManager.UserSettings.TeamPassPassword, (settings, userName, password) =>
            {
                settings.TeamPassUsername = userName;
                settings.TeamPassPassword = password;
            })
        {
        }
    }
}
