namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How long Keeper remembers a passed second factor on this device.
    /// </summary>
    public enum KeeperTwoFactorDuration
    {
        EveryLogin,
        Every12Hours,
        EveryDay,
        Every30Days,
        Forever,
    }
}
