namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The outcome of opening a VPN through an add-on: null when it did not open, and then the
    /// entry's session is not opened. No add-on here opens one (Open returns null).
    /// </summary>
    public class VPNOpenResult
    {
    }
}
