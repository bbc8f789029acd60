namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a remote desktop session does when the server cannot be authenticated.
    /// </summary>
    public enum AuthentificationLevel
    {
        ConnectDontWarnMe,
        RequireAuthentication,
        WarnOnFailedAuthentication,
    }
}
