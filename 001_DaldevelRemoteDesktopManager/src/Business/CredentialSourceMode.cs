namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where an entry takes its one-time password from: nowhere, its parent, its own key, the session's credentials or another entry.
    /// </summary>
    public enum CredentialSourceMode
    {
        Disabled,
        Inherit,
        Specific,
        CurrentSession,
        Repository,
        PrivateVaultRepository,
        PrivateVaultSearch,
    }
}
