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
