namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The second-factor channels of a Keeper account, as the sign-in windows name them.
    /// </summary>
    public enum KeeperTwoFactorChannel
    {
        Other,
        Authenticator,
        TextMessage,
        DuoSecurity,
        KeeperDNA,
        SecurityKey,
    }
}
