namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Business;

    internal static partial class UIManager
    {
        /// <summary>
        /// Shows the user's account settings of the service; true when the user saved them.
        /// Until the account settings window is built this answers as a cancelled window does.
        /// </summary>
        public static bool ShowMyAccountSettings(MyAccountSettingsType type) => false;
    }
}
