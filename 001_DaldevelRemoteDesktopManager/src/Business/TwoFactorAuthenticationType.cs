namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of second factor.
    /// </summary>
    public enum TwoFactorAuthenticationType
    {
        None,
        Email,
        Duo,
        AzureMFA,
    }
}
