namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The ways a new device is approved for a Keeper account, as the sign-in windows name them.
    /// </summary>
    public enum KeeperDeviceApprovalChannel
    {
        Email,
        KeeperPush,
        TwoFactorAuth,
    }
}
