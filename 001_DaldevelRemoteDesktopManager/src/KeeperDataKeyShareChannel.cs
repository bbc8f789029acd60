namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Who shares a Keeper account's data key with a new device, as the sign-in windows name it.
    /// </summary>
    public enum KeeperDataKeyShareChannel
    {
        KeeperPush,
        AdminApproval,
    }
}
