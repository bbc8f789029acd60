using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Dialog for the Password Manager Pro user name and password, kept in the user settings of the data source.
    /// </summary>
    public class PMProMyAccountSettingsWindow : UserPasswordMyAccountSettingsWindow
    {
        /// <summary>
        /// Opens the dialog on the stored values.
        /// </summary>
        /// <param name="viewOnly">Shows the stored values without letting them change.</param>
        public PMProMyAccountSettingsWindow(bool viewOnly)
            : base("Password Manager Pro - My account settings", DataSourceManager.UserSettings.PMProUsername, DataSourceManager.UserSettings.PMProPassword, (settings, userName, password) =>
            {
                settings.PMProUsername = userName;
                settings.PMProPassword = password;
            }, viewOnly)
        {
        }
    }
}
