namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a one-time password is given with the credentials: as the parent says, or asked for with the credentials.
    /// </summary>
    public enum OTPCombineMode
    {
        Default,
        Inherit,
        AskCredentials,
    }
}
