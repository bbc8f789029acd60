namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The region of a 1Password web account.
    /// </summary>
    public enum OnePasswordWebEndpoint
    {
        US,
        CA,
        EU,
    }
}
