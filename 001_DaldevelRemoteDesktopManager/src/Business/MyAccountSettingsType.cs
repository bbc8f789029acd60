namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The services whose "My account settings" open in the shared settings window.
    /// </summary>
    public enum MyAccountSettingsType
    {
        OnePassword,
    }
}
