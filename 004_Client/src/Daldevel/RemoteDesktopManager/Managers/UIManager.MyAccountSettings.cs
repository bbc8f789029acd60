namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;

    internal static partial class UIManager
    {
        /// <summary>
        /// Shows the user's account settings of the service; true when the user saved them.
        /// </summary>
        public static bool ShowMyAccountSettings(MyAccountSettingsType type) => UIService.ShowMyAccountSettings(type);
    }
}
