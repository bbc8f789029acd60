namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a Keeper credential entry signs in: as a user with the password, as an administrator
    /// (optionally with the master password), or through the company's single sign-on.
    /// </summary>
    public enum KeeperLoginType
    {
        User,
        AdminUser,
        Sso,
    }
}
