namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The outcome of opening a VPN through an add-on. No add-on here opens one (Open returns
    /// null), so nothing is read from it yet.
    /// </summary>
    public class VPNOpenResult
    {
    }
}
