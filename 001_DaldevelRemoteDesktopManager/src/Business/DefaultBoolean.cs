namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A setting that is on, off, or left to its default.
    /// </summary>
    public enum DefaultBoolean
    {
        Default,
        True,
        Off,
        DefaultOffOn,
    }
}
