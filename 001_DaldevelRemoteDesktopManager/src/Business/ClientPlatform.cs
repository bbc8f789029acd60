namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The platforms the program runs on.
    /// </summary>
    public enum ClientPlatform
    {
        Linux,
    }
}
