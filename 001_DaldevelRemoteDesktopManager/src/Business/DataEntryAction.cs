namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What opening a data entry does.
    /// </summary>
    public enum DataEntryAction
    {
        Show,
        View,
        Start,
        EditSessionWithDialog,
        LaunchBrowserExtension,
    }
}
