// The preferences pages name this enum without importing its namespace.
global using GroupEntryAction = Daldevel.RemoteDesktopManager.Business.GroupEntryAction;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What opening a folder does; Default defers to the program's choice.
    /// </summary>
    public enum GroupEntryAction
    {
        Default,
        Edit,
        OpenAll,
    }
}
