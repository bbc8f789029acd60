// The preferences pages name this enum without importing its namespace.
global using CredentialEntryAction = Daldevel.RemoteDesktopManager.Business.CredentialEntryAction;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What opening a credential entry does; Default defers to the program's choice.
    /// </summary>
    public enum CredentialEntryAction
    {
        Default,
        Edit,
        ViewPassword,
        CopyPassword,
    }
}
