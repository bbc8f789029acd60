namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kind of second factor of a user or a data source.
    /// </summary>
    public enum TwoFactorAuthenticationType
    {
        None,
        AzureMFA,
        Duo,
        Email,
    }
}
