namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What copying the credentials of an entry puts on the clipboard.
    /// </summary>
    public enum CredentialCopyOptionMode
    {
        CopyPassword,
        CopyUserNameAndPassword,
        Nothing,
    }
}
