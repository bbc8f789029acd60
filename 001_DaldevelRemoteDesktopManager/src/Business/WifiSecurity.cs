namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The security of a wireless network.
    /// </summary>
    public enum WifiSecurity
    {
        None,
        WEP,
        WPA,
        WPA2,
        WPA3,
    }
}
