namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The user's account settings of the outside services.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Shows the user's Bitwarden account settings; true when the user saved them. Until the
        /// Bitwarden account settings window is built this answers as a cancelled window does.
        /// </summary>
        public static bool ShowBitwardenMyAccountSettings() => false;
    }
}
