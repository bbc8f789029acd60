using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Pleasant Password Server user name and password, kept in the user settings of the data source.
    /// </summary>
    public class PleasantPasswordMyAccountSettingsWindow : UserPasswordMyAccountSettingsWindow
    {
        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        public PleasantPasswordMyAccountSettingsWindow()
            : base("Pleasant Password Server - My account settings", DataSourceManager.UserSettings.PleasantPasswordUsername, DataSourceManager.UserSettings.PleasantPasswordPassword, (settings, userName, password) =>
            {
                settings.PleasantPasswordUsername = userName;
                settings.PleasantPasswordPassword = password;
            })
        {
        }
    }
}
