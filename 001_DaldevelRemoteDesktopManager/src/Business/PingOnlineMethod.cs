namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a data source checks that its server answers before going online.
    /// </summary>
    public enum PingOnlineMethod
    {
        Default,
        None,
    }
}
