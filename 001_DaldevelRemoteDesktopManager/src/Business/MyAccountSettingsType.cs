namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The services whose account settings the generic account settings window edits.
    /// </summary>
    public enum MyAccountSettingsType
    {
        OnePassword,
    }
}
