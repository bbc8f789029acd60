namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// When credentials are resolved.
    /// </summary>
    public enum CredentialResolveMode
    {
        Always,
        WhenNecessary,
    }
}
