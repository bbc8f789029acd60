namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What resolved credentials are for.
    /// </summary>
    public enum CredentialRepositoryDestination
    {
        Default,
        ForPrivateKey,
    }
}
