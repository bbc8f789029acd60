namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where a credential entry takes its credentials from.
    /// </summary>
    public enum CredentialResolverConnectionType
    {
        Default,
        ApiKey,
        GenericRsa,
        Keeper,
        KeeperEnterprise,
        List,
        OnePassword,
        PrivateKey,
        SecretServer,
        SecretServerAPI,
        Bitwarden,
        ConnectionString,
        CyberArkAim,
    }
}
