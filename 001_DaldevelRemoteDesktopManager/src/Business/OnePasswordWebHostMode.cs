namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether a 1Password web account is found by its region or at a given address.
    /// </summary>
    public enum OnePasswordWebHostMode
    {
        Auto,
        CustomUrl,
    }
}
