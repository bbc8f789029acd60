namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where the user's private vault is kept.
    /// </summary>
    public enum PrivateVaultConnectionType
    {
        None,
        DPS,
    }
}
