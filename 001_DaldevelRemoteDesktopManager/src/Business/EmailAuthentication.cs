namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a mail server checks the user.
    /// </summary>
    public enum EmailAuthentication
    {
        Password,
        EncryptedPassword,
        OAuth2,
    }
}
