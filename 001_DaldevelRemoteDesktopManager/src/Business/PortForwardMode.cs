namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The direction of a forwarded port.
    /// </summary>
    public enum PortForwardMode
    {
        Local,
        Remote,
        Dynamic,
    }
}
