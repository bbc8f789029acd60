namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a 1Password credential reaches its account.
    /// </summary>
    public enum OnePasswordModeType
    {
        Integrated,
        Local,
        Web,
    }
}
