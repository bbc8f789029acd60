namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The name shown on the root of a vault.
    /// </summary>
    public enum VaultRootLabel
    {
        DataSourceName,
        VaultName,
        DataSourceAndVaultName,
    }
}
