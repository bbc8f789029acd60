namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the user name is given to the session: unchanged, as DOMAIN\user, as user@domain, or
    /// without its domain.
    /// </summary>
    public enum ConnectionUserNameFormat
    {
        Default,
        DomainBackslashUserName,
        UserNameAtDomain,
        UserNameOnly,
    }
}
