// The preferences pages name this enum without importing its namespace.
global using DataEntryAction = Daldevel.RemoteDesktopManager.Business.DataEntryAction;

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
